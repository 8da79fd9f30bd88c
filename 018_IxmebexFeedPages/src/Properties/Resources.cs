// The play/pause button images of UcMonitor, drawn in code.
using System.Drawing;

namespace Ixmebex.FeedPages.Properties
{
    internal static class Resources
    {
        /// <summary>
        /// Each read draws a new 24x24 bitmap. The caller owns it and should dispose it.
        /// </summary>
        internal static Bitmap button_green_play => Draw(Color.Green, g => g.FillPolygon(Brushes.White,
            new[] { new Point(8, 6), new Point(8, 18), new Point(18, 12) }));

        internal static Bitmap button_red_pause => Draw(Color.Red, g =>
        {
            g.FillRectangle(Brushes.White, 7, 6, 4, 12);
            g.FillRectangle(Brushes.White, 13, 6, 4, 12);
        });

        private static Bitmap Draw(Color back, System.Action<Graphics> paint)
        {
            // The shape coordinates above assume this 24x24 size.
            var bmp = new Bitmap(24, 24);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(back);
                paint(g);
            }
            return bmp;
        }
    }
}
