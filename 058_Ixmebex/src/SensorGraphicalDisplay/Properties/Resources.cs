using System.Drawing;

namespace Ixmebex.SensorGraphicalDisplay.Properties
{
    /// <summary>
    /// The pictures of the sensor offsets window: the vehicle outline in side and top view, the
    /// axis key and the zoom-reset button face. The image files are not in the tree, so each is
    /// drawn here in its plainest form.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap ROV_SV => Draw(64, 32, g =>
        {
            g.DrawRectangle(Pens.Black, 4, 8, 52, 16);
            g.DrawLine(Pens.Black, 56, 16, 62, 16);
        });

        internal static Bitmap ROV_TV => Draw(64, 32, g =>
        {
            g.DrawEllipse(Pens.Black, 4, 6, 56, 20);
        });

        internal static Bitmap Axis => Draw(48, 48, g =>
        {
            g.DrawLine(Pens.Black, 4, 4, 40, 4);
            g.DrawLine(Pens.Black, 4, 4, 4, 40);
            g.DrawString("X", SystemFonts.DefaultFont, Brushes.Black, 36, 6);
            g.DrawString("Y", SystemFonts.DefaultFont, Brushes.Black, 6, 34);
        });

        internal static Bitmap magglass_s => Draw(24, 24, g =>
        {
            g.DrawEllipse(Pens.Black, 3, 3, 12, 12);
            g.DrawLine(Pens.Black, 14, 14, 21, 21);
        });

        private static Bitmap Draw(int width, int height, System.Action<Graphics> paint)
        {
            var bmp = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                paint(g);
            }
            return bmp;
        }
    }
}
