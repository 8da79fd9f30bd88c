/*
 * Adds drawing state to a PipeConfig and identifies a pipe by its two ports. m_id packs the larger
 * port number into the high 16 bits and the smaller one into the low 16 bits, so the same pair
 * gives the same id in either direction. Changing a port through this class sets m_bRedraw, and
 * Redraw recomputes the id and clears the flag.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

using Ixmebex.HubConfig;
using Ixmebex.Helpers;

namespace Ixmebex.FeedPages
{
    public class PipeDrawer : PipeConfig
    {
        public uint m_id            = 0;
        public int m_offset         = 0;
        public dynamic m_label      = null;
        public Point m_ptStart      = new Point();
        public Point m_ptEnd        = new Point();
        public double m_dbLineAngle = 0.0;
        public Point m_pt1          = new Point();
        public Point m_pt2          = new Point();
        public bool m_bRedraw       = false;

        /// <summary>
        /// The port properties hide the base ones with "new", so a port set through a PipeConfig
        /// reference does not raise m_bRedraw.
        /// </summary>
        public new ushort InPort
        {
            get { return base.InPort; }
            set {
                    if (InPort == value) { return; }
                    m_bRedraw = true;
                    base.InPort = value;
                }
        }
        public new ushort OutPort
            {
                get { return base.OutPort; }
                set {
                    if (OutPort == value) { return; }
                    m_bRedraw = true;
                    base.OutPort = value;
                }
            }

        public void Redraw()
        {
            CreateId();
            m_bRedraw = false;
        }

        public PipeDrawer(IXmlLoad xl) : base(xl, false)
        {
            CreateId();
        }

        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// For example, InPort 3 and OutPort 7 give (7 &lt;&lt; 16) + 3 = 458755, the same as
        /// InPort 7 and OutPort 3.
        /// </summary>
        private void CreateId()
        {
            uint small      = (uint)(InPort < OutPort ? InPort : OutPort);
            uint large      = (uint)(OutPort > InPort ? OutPort : InPort);

            m_id            = (large << 16) + small;
        }
    }
}
