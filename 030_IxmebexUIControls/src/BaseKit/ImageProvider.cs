// The controls' images: every image is drawn in code (a coloured badge with a letter, a tick, a
// cross, ...), in the sizes and at the list positions that the callers index.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public static class ImageProvider
    {
        public enum ImageSize { Tiny, Small, Medium, Large }

        /// <summary>
        /// Positions in the job image list (45 plain images, then the same 45 greyed for cloaked
        /// nodes). 2, 3 and 21 are the mobiles, arrays and tracker roots.
        /// </summary>
        public enum ImageType
        {
            Unknown = 0, Overall = 1, Mobiles = 2, Arrays = 3, Array = 4, Rig = 5, Ship = 6, ROV = 7,
            Structure = 8, Beacon = 9, Transceiver = 10, Position = 11, PitchRoll = 12, Heading = 13,
            TOD = 14, NAV = 15, PAN = 16, INS = 17, Depth = 18, Tracker = 21,
        }

        public const int JobImageCount = 45;

        public static int GetPixelSize(ImageSize size)
        {
            switch (size)
            {
                case ImageSize.Tiny: return 12;
                case ImageSize.Small: return 16;
                case ImageSize.Medium: return 24;
                default: return 32;
            }
        }

        /// <summary>The 45 job images followed by their 45 greyed (cloaked) forms.</summary>
        public static ImageList GetJobImageList(ImageSize size)
        {
            int px = GetPixelSize(size);
            ImageList list = new ImageList { ImageSize = new Size(px, px), ColorDepth = ColorDepth.Depth32Bit };
            for (int cloaked = 0; cloaked < 2; cloaked++)
            {
                for (int index = 0; index < JobImageCount; index++)
                {
                    string letter = Enum.IsDefined(typeof(ImageType), index) ? ((ImageType)index).ToString().Substring(0, 1) : "?";
                    Color colour = cloaked == 0 ? Color.FromArgb(255, 40 + (index * 47) % 200, 60 + (index * 89) % 180, 90 + (index * 23) % 160) : Color.Gray;
                    list.Images.Add(DrawBadge(px, colour, letter));
                }
            }
            return list;
        }

        /// <summary>A small trace symbol; the traced form is drawn green, the other blue.</summary>
        public static Image GetDataTraceImage(ImageSize size, bool traced)
        {
            int px = GetPixelSize(size);
            Bitmap bitmap = new Bitmap(px, px);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Pen pen = new Pen(traced ? Color.LimeGreen : Color.DodgerBlue, Math.Max(1, px / 8)))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawLines(pen, new[] { new Point(1, px - 2), new Point(px / 3, px / 3), new Point(2 * px / 3, 2 * px / 3), new Point(px - 2, 1) });
            }
            return bitmap;
        }

        /// <summary>A copy of imageA with imageB scaled by fScale drawn over its top left corner.</summary>
        public static Image AddImageBToToTopLeftOfImageA(Image imageA, Image imageB, float fScale)
        {
            Bitmap bitmap = new Bitmap(imageA.Width, imageA.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.DrawImage(imageA, 0, 0, imageA.Width, imageA.Height);
                g.DrawImage(imageB, 0, 0, imageB.Width * fScale, imageB.Height * fScale);
            }
            return bitmap;
        }

        public static Image GetTickImage()
        {
            return DrawSymbol(Color.Green, g => g.DrawLines(new Pen(Color.Green, 3), new[] { new Point(4, 12), new Point(9, 18), new Point(20, 5) }));
        }

        public static Image GetCancelImage()
        {
            return DrawSymbol(Color.Red, g => { Pen p = new Pen(Color.Red, 3); g.DrawLine(p, 5, 5, 19, 19); g.DrawLine(p, 19, 5, 5, 19); });
        }

        public static Image GetCloseImage()
        {
            return DrawSymbol(Color.Gray, g => { Pen p = new Pen(Color.DimGray, 2); g.DrawRectangle(p, 3, 3, 18, 18); g.DrawLine(p, 7, 7, 17, 17); g.DrawLine(p, 17, 7, 7, 17); });
        }

        public static Image GetMagnifyingGlassImage()
        {
            return DrawSymbol(Color.Gray, g => { Pen p = new Pen(Color.DimGray, 2); g.DrawEllipse(p, 3, 3, 12, 12); g.DrawLine(p, 13, 13, 21, 21); });
        }

        /// <summary>Eight frames of a turning wait wheel.</summary>
        public static ImageList GetWaitImageList()
        {
            ImageList list = new ImageList { ImageSize = new Size(32, 32), ColorDepth = ColorDepth.Depth32Bit };
            for (int frame = 0; frame < 8; frame++)
            {
                Bitmap bitmap = new Bitmap(32, 32);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    for (int spoke = 0; spoke < 8; spoke++)
                    {
                        double angle = (spoke + frame) * Math.PI / 4;
                        int alpha = 40 + 215 * spoke / 7;
                        using (Brush b = new SolidBrush(Color.FromArgb(alpha, Color.SteelBlue)))
                        {
                            g.FillEllipse(b, (float)(13 + 11 * Math.Cos(angle)), (float)(13 + 11 * Math.Sin(angle)), 6, 6);
                        }
                    }
                }
                list.Images.Add(bitmap);
            }
            return list;
        }

        private static Image DrawBadge(int px, Color colour, string letter)
        {
            Bitmap bitmap = new Bitmap(px, px);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush fill = new SolidBrush(colour))
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(5f, px * 0.45f), FontStyle.Bold, GraphicsUnit.Pixel))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillEllipse(fill, 0, 0, px - 1, px - 1);
                StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, font, Brushes.White, new RectangleF(0, 0, px, px), format);
            }
            return bitmap;
        }

        private static Image DrawSymbol(Color colour, Action<Graphics> draw)
        {
            Bitmap bitmap = new Bitmap(24, 24);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                draw(g);
            }
            return bitmap;
        }
    }
}
