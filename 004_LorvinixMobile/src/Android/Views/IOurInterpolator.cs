/*
 * Maps one float input to one float output for interpolation.
 */
namespace Lorvinix.Mobile.Android.Views
{
  interface IOurInterpolator
  {
    float GetInterpolation(float input);
  }
}
