/*
 * Holds a colour as hue, saturation and luminance with the same clamping as HSB: hue is kept
 * within 0 to 360, saturation and luminance within 0 to 1. The components are compared exactly, so
 * two values differing only by rounding are unequal.
 */
using System.ComponentModel;

namespace Ixmebex.UI
{
  /// <summary>
  /// Hue,Saturation,Lightness color representation
  /// </summary>
  public struct HSL
  {
    /// <summary>
    /// The default struct, with every component zero.
    /// </summary>
    static public readonly HSL Empty = new HSL();

    private double hue;
    private double saturation;
    private double luminance;

    /// <summary>
    /// Check HSL values for equality.
    /// </summary>
    static public bool operator ==(HSL item1, HSL item2)
    {
      return ((item1.Hue == item2.Hue) && (item1.Saturation == item2.Saturation) && (item1.Luminance == item2.Luminance));
    }

    static public bool operator !=(HSL item1, HSL item2)
    {
      return ((item1.Hue != item2.Hue) || (item1.Saturation != item2.Saturation) || (item1.Luminance != item2.Luminance));
    }

    [Description("Hue component")]
    public double Hue
    {
      get
      {
        return hue;
      }
      set
      {
        // A hue of 400 is stored as 360, not wrapped round to 40.
        hue = (value > 360) ? 360 : ((value < 0) ? 0 : value);
      }
    }

    [Description("Saturation component")]
    public double Saturation
    {
      get
      {
        return saturation;
      }
      set
      {
        saturation = (value > 1) ? 1 : ((value < 0) ? 0 : value);
      }
    }

    [Description("Luminance component")]
    public double Luminance
    {
      get
      {
        return luminance;
      }
      set
      {
        luminance = (value > 1) ? 1 : ((value < 0) ? 0 : value);
      }
    }

    /// <summary>
    /// The primary constructor
    /// </summary>
    /// <param name="h"></param>
    /// <param name="s"></param>
    /// <param name="l"></param>
    public HSL(double h, double s, double l)
    {
      // Direct field writes, so the setters' clamps are repeated here.
      hue = (h > 360) ? 360 : ((h < 0) ? 0 : h);
      saturation = (s > 1) ? 1 : ((s < 0) ? 0 : s);
      luminance = (l > 1) ? 1 : ((l < 0) ? 0 : l);
    }

    public override bool Equals(object obj)
    {
      // Only a boxed HSL can match; any other type, including HSB, returns false before the cast.
      if ((obj == null) || (this.GetType() != obj.GetType()))
      {
        return false;
      }

      return (this == (HSL)obj);
    }

    public override int GetHashCode()
    {
      // XOR of the component hashes keeps equal values on equal hashes.
      return (this.Hue.GetHashCode() ^ this.Saturation.GetHashCode() ^ this.Luminance.GetHashCode());
    }
  }

}
