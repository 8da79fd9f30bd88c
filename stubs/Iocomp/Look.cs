// Stand-in for the Iocomp plotting library: the "look" settings objects (pens, brushes, titles,
// scale display, grid lines, tracking). They hold what the callers set; Plot draws with them.
using System;
using System.Drawing;
using Iocomp.Types;

namespace Iocomp.Classes
{
    public class PlotPen
    {
        public Color Color { get; set; } = Color.Black;
        public PlotPenStyle Style { get; set; }
        public double Thickness { get; set; } = 1;
        public bool Visible { get; set; } = true;

        internal Pen CreatePen(Color fallback)
        {
            Pen pen = new Pen(Color.IsEmpty ? fallback : Color, (float)Math.Max(1, Thickness));
            pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)Style;
            return pen;
        }
    }

    public class PlotBrush
    {
        public Color SolidColor { get; set; } = Color.White;
        public bool Visible { get; set; } = true;
    }

    public class PlotFill
    {
        public PlotPen Pen { get; } = new PlotPen();
        public PlotBrush Brush { get; } = new PlotBrush();
        public bool Visible { get; set; } = true;
    }

    public class PlotBackground
    {
        public Color SolidColor { get; set; } = Color.White;
        public PlotBrushStyle Style { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class PlotBorder
    {
        public int Margin { get; set; }
        public BorderStyleControl Style { get; set; }
    }

    public class PlotAlignment
    {
        public StringAlignment Style { get; set; }
    }

    public class PlotTextLayout
    {
        public PlotAlignment AlignmentHorizontal { get; } = new PlotAlignment();
        public PlotAlignment AlignmentVertical { get; } = new PlotAlignment();
    }

    public class PlotTitle
    {
        public string Text { get; set; } = string.Empty;
        public Color Color { get; set; } = Color.Empty;
        public bool Visible { get; set; } = true;
        public double MarginSpacing { get; set; }
        public PlotAutoRotation TextRotation { get; set; }
        public PlotTextLayout TextLayout { get; } = new PlotTextLayout();
    }

    public class PlotHint
    {
        public PlotFill Fill { get; } = new PlotFill();
    }

    public class PlotTick
    {
        public int Length { get; set; } = 6;
        public int TextMargin { get; set; }
    }

    /// <summary>How axis values print: as numbers (Precision decimals) or, with DateTimeFormat, as OLE-date times.</summary>
    public class TextFormatDouble
    {
        public TextFormatDoubleStyle Style { get; set; }
        public string DateTimeFormat { get; set; } = "HH:mm:ss";
        public int Precision { get; set; } = 3;
        public PrecisionStyle PrecisionStyle { get; set; }

        public string Format(double value)
        {
            if (Style == TextFormatDoubleStyle.DateTimeFormat)
            {
                try
                {
                    return DateTime.FromOADate(value).ToString(DateTimeFormat);
                }
                catch (ArgumentException)
                {
                    return string.Empty;
                }
            }
            if (PrecisionStyle == PrecisionStyle.SignificantDigits)
            {
                return value.ToString("G" + Math.Max(1, Precision));
            }
            return value.ToString("F" + Math.Max(0, Math.Min(15, Precision)));
        }
    }

    public class PlotScaleGeneratorFixed
    {
        public int MajorCount { get; set; } = 5;
        public int MinorCount { get; set; } = 1;
    }

    public class PlotScaleDisplay
    {
        public PlotTick TickMajor { get; } = new PlotTick();
        public TextFormatDouble TextFormatting { get; } = new TextFormatDouble();
        public PlotScaleGeneratorFixed GeneratorFixed { get; } = new PlotScaleGeneratorFixed();
        public ScaleGeneratorStyle GeneratorStyle { get; set; }
        public TextRotation TextRotation { get; set; }
        public int Margin { get; set; }
    }

    public class PlotGridLineSet
    {
        public PlotPenStyle Style { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class PlotGridLines
    {
        public Color Color { get; set; } = Color.Empty;
        public bool Visible { get; set; }
        public PlotGridLineSet Major { get; } = new PlotGridLineSet();
        public PlotGridLineSet Mid { get; } = new PlotGridLineSet();
        public PlotGridLineSet Minor { get; } = new PlotGridLineSet { Visible = false };
    }

    public class PlotMarkers
    {
        public int Size { get; set; } = 3;
        public PlotMarkerStyle Style { get; set; }
        public bool Visible { get; set; }
        public PlotFill Fill { get; } = new PlotFill();
    }
}
