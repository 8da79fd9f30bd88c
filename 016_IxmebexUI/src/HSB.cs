/*
 * Holds a colour as hue, saturation and brightness, clamping each component as it is stored so hue
 * stays within 0 to 360 and the other two within 0 to 1. Equality and hashing both use all three
 * clamped values, so structs compare by value.
 */
using System.ComponentModel;

namespace Ixmebex.UI
{

  /// <summary>
  /// Hue,Saturation,Brightness color representation.
  /// </summary>
  public struct HSB
  {
    /// <summary>
    /// All three components are zero here, so it equals any HSB built from zero or negative inputs.
    /// </summary>
    static public readonly HSB Empty = new HSB();

    private double hue;
    private double saturation;
    private double brightness;

    /// <summary>
    /// Check HSB values for equality.
    /// </summary>
    static public bool operator ==(HSB item1, HSB item2)
    {
      return ((item1.Hue == item2.Hue) && (item1.Saturation == item2.Saturation) && (item1.Brightness == item2.Brightness));
    }

    static public bool operator !=(HSB item1, HSB item2)
    {
      return ((item1.Hue != item2.Hue) || (item1.Saturation != item2.Saturation) || (item1.Brightness != item2.Brightness));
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
        // Clamps rather than wraps: 370 is stored as 360 and -10 as 0.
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

    [Description("Brightness component")]
    public double Brightness
    {
      get
      {
        return brightness;
      }
      set
      {
        brightness = (value > 1) ? 1 : ((value < 0) ? 0 : value);
      }
    }

    public HSB(double h, double s, double b)
    {
      // The constructor writes the fields directly, so it repeats the property clamps.
      hue = (h > 360) ? 360 : ((h < 0) ? 0 : h);
      saturation = (s > 1) ? 1 : ((s < 0) ? 0 : s);
      brightness = (b > 1) ? 1 : ((b < 0) ? 0 : b);
    }

    public override bool Equals(object obj)
    {
      if ((obj == null) || (this.GetType() != obj.GetType()))
      {
        return false;
      }

      return (this == (HSB)obj);
    }

    public override int GetHashCode()
    {
      return (this.Hue.GetHashCode() ^ this.Saturation.GetHashCode() ^ this.Brightness.GetHashCode());
    }
  }
}
