// The GraphControl resources (the part has no .resx): the cursors shown while adding or removing
// a manual retention-time boundary, drawn in code as a vertical marker with a plus or minus sign.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GraphControl
{
    internal static class Resource
    {
        private static Icon s_IconAddRB;
        private static Icon s_IconRemoveRB;

        internal static Icon IconAddRB => s_IconAddRB ?? (s_IconAddRB = DrawMarkerIcon(true));

        internal static Icon IconRemoveRB => s_IconRemoveRB ?? (s_IconRemoveRB = DrawMarkerIcon(false));

        private static Icon DrawMarkerIcon(bool add)
        {
            using (Bitmap bitmap = new Bitmap(32, 32))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Pen marker = new Pen(Color.Black, 2))
                using (Pen sign = new Pen(add ? Color.Green : Color.Red, 3))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawLine(marker, 8, 2, 8, 30);
                    g.DrawLine(sign, 16, 10, 28, 10);
                    if (add)
                    {
                        g.DrawLine(sign, 22, 4, 22, 16);
                    }
                }
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }
    }
}
