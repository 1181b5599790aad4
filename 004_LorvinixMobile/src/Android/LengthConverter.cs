/*
 * Converts between inches, points, device pixels, density-independent pixels and scaled pixels. It
 * uses display metrics read once, in the constructor of a lazily created singleton.
 */
using System;
using Java.Interop;
using Libronix.Utility;

namespace Lorvinix.Mobile.Android
{
  public sealed class LengthConverter
  {
    private const float c_minimumPinchDistance = 10f;
    private static LengthConverter s_instance;

    public static LengthConverter Instance
    {
      get
      {
        // The fast path skips the lock once the instance exists. The null check is repeated inside
        // the lock so two threads cannot both construct it.
        if (s_instance != null)
        {
          return s_instance;
        }

        lock (typeof(LengthConverter))
        {
          return s_instance ?? (s_instance = new LengthConverter());
        }
      }
    }

    private readonly float m_density;
    private readonly float m_scaledDensity;
    private readonly int m_densitDpi;

    public int InchesToPixels(double inches)
    {
      // Adding 0.5 before the int cast rounds halves up for positive values. For example, 0.5 inch
      // at 320 dpi gives 160.5, which becomes 160.
      return (int)(inches * m_densitDpi + 0.5);
    }

    public int InchesToDip(float inches)
    {
      // This uses the fixed 160 dpi baseline rather than the device density, so the result does
      // not depend on the screen.
      const int dpi = 160;
      return (int)(inches * dpi + 0.5f);
    }

    public int PointsToPixels(double points)
    {
      const int pointsPerInch = 72;
      // Points are converted to inches first. For example, 36 points is 0.5 inch, which is 160
      // pixels at 320 dpi.
      return InchesToPixels(points / pointsPerInch);
    }

    public int GetDeviceDensityDpi()
    {
      return m_densitDpi;
    }

    public float GetDeviceDensity()
    {
      return m_density;
    }

    public int ScaleDipToPx(int deviceIndependentPixels)
    {
      // Multiplies by the density factor. At a density of 2.0, 10 dip becomes 20 px.
      return (int)Math.Round(deviceIndependentPixels * m_density);
    }

    public int ScalePxToDip(int pixels)
    {
      return (int)Math.Round(pixels / m_density);
    }

    public int ScaleSpToPx(int scaledPixels)
    {
      // ScaledDensity also includes the user's font-size setting, so sp values follow text scaling
      // while dip values do not.
      return (int)Math.Round(scaledPixels * m_scaledDensity);
    }

    public int ScalePxToSp(int px)
    {
      return (int)Math.Round(px / m_scaledDensity);
    }

    public static float GetMinimumPinchDistance()
    {
      return c_minimumPinchDistance;
    }

    private LengthConverter()
    {
      // These defaults are overwritten below with the real display metrics.
      m_density = 1.0f;
      m_densitDpi = 160;

      var javaWindowManager = global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.WindowService);

      var manager = javaWindowManager.JavaCast<global::Android.Views.IWindowManager>();

      var display = manager.DefaultDisplay;
      Libronix.Utility.Verify.IsNotNull(display);

      var metrics = new global::Android.Util.DisplayMetrics();
      display.GetMetrics(metrics);

      m_density = metrics.Density;
      m_scaledDensity = metrics.ScaledDensity;
      m_densitDpi = (int)metrics.DensityDpi;
    }
  }
}
