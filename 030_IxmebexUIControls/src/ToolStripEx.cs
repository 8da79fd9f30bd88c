using System;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class ToolStripEx : ToolStrip
    {
        private bool clickThrough = false;
        private bool suppressHighlighting = true;

        /// <summary>
        /// Does Mouse Hover perform a reactive click to select the item?
        /// </summary>
        public bool ClickThrough
        {
            get { return clickThrough; }
            set { clickThrough = value; }
        }

        /// <summary>
        /// More intelligent automatic rehighlighting (keep hover-selection even when not user
        /// in charge, for example in an "ownedform" or when ContextMenus get disposed).
        /// </summary>
        public bool SuppressHighlighting
        {
            get { return suppressHighlighting; }
            set { suppressHighlighting = value; }
        }


        protected override void WndProc(ref Message m)
        {
            // Mouse moves are ignored while the top-level window lacks focus, which stops hover
            // highlighting.
            if ((m.Msg == (int)WinConst.WM_MOUSEMOVE)
                && this.suppressHighlighting
                && (!this.TopLevelControl.ContainsFocus))
                return; // Handle Mouse over -> De-highlight (gray) translation

            base.WndProc(ref m);

            // The first click on an inactive window still reaches the item instead of being eaten
            // by activation.
            if ((m.Msg == (int)WinConst.WM_MOUSEACTIVATE)
                && this.clickThrough
                && (m.Result == (IntPtr)WinConst.MA_ACTIVATEANDEAT))
                m.Result = (IntPtr)WinConst.MA_ACTIVATE;  // Handle Mouse over -> Synthetic clicking
        }

    }


}
