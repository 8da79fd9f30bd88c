// Stand-in for ShellLib.ApplicationDesktopToolbar, a form that docks itself to a screen edge as a
// Windows application desktop toolbar (the real one registers it through the Win32 shell's
// SHAppBarMessage, which Mono lacks). This one places the form along the chosen edge of the
// primary screen's working area; it reserves no screen space.
using System.Drawing;
using System.Windows.Forms;

namespace ShellLib
{
    public enum AppBarEdges
    {
        Left,
        Top,
        Right,
        Bottom,
        Float
    }

    public class ApplicationDesktopToolbar : Form
    {
        private AppBarEdges m_edge = AppBarEdges.Float;

        public ApplicationDesktopToolbar()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// The screen edge the toolbar sits on; Float leaves it where it is.
        /// </summary>
        public AppBarEdges Edge
        {
            get => m_edge;
            set
            {
                m_edge = value;
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                int thick = System.Math.Min(Width, Height);
                switch (value)
                {
                    case AppBarEdges.Left:
                        Bounds = new Rectangle(area.Left, area.Top, thick, area.Height);
                        break;
                    case AppBarEdges.Right:
                        Bounds = new Rectangle(area.Right - thick, area.Top, thick, area.Height);
                        break;
                    case AppBarEdges.Top:
                        Bounds = new Rectangle(area.Left, area.Top, area.Width, thick);
                        break;
                    case AppBarEdges.Bottom:
                        Bounds = new Rectangle(area.Left, area.Bottom - thick, area.Width, thick);
                        break;
                }
            }
        }
    }
}
