/*
 * Layered drawable that tints all its layers with a SrcAtop colour filter chosen from the current
 * view state.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Lorvinix.Mobile.Android.Views
{
  public class ColorFilterStateDrawable : LayerDrawable
  {
    public ColorFilterStateDrawable(Drawable[] layers) : base(layers) { }

    public Color PressedColor { get; set; }

    public Color ActivatedColor { get; set; }

    public Color SelectedColor { get; set; }

    public Color Color { get; set; }

    protected override bool OnStateChange(int[] states)
    {
      var mode = PorterDuff.Mode.SrcAtop;
      // The first matching state wins: pressed, then activated, then selected, and otherwise the
      // default Color. SrcAtop tints only pixels the layers actually draw.
      if (states.Any(x => x == global::Android.Resource.Attribute.StatePressed))
      {
        SetColorFilter(PressedColor, mode);
      }
      else if (states.Any(x => x == global::Android.Resource.Attribute.StateActivated))
      {
        SetColorFilter(ActivatedColor, mode);
      }
      else if (states.Any(x => x == global::Android.Resource.Attribute.StateSelected))
      {
        SetColorFilter(SelectedColor, mode);
      }
      else
      {
        SetColorFilter(Color, mode);
      }
      return base.OnStateChange(states);
    }

    /// <summary>
    /// Returning true makes the framework deliver state changes to OnStateChange.
    /// </summary>
    public override bool IsStateful
    {
      get { return true; }
    }
  }
}
