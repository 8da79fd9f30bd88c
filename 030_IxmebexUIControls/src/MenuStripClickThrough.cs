using System;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Override for base class which allows it to process events that create
    /// synthetic de-highlighting (eg grey selection).
    /// </summary>
    public class MenuStripClickThrough : MenuStrip
    {
        private bool clickThrough = false;
        private bool suppressHighlighting = true;

        /// <summary>
        /// Invoke the first menu item. Useful for when a context menu pops up, but the user
        /// then switches focus to something else, and doesn't have a chance to right click again.
        /// </summary>
        public void InvokeFirstMenu()
        {
            if (Items.Count > 0)
            {
                // An empty strip does nothing. Otherwise a left-button press at client point (0,0)
                // selects whatever item sits there.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));                    // Synthetically select item.
            }
        }

        /// <summary>
        /// Does Mouse Hover perform a click to select the item?
        /// </summary>
        public bool ClickThrough
        {
            get { return clickThrough; }
            set { clickThrough = value; }
        }

        /// <summary>
        /// More intelligent automatic rehighlighting (keep hover-selection even when not user
        /// in charge, for example in an "ownedform").
        /// </summary>
        public bool SuppressHighlighting
        {
            get { return suppressHighlighting; }
            set { suppressHighlighting = value; }
        }
             
        protected override void WndProc(ref Message m)
        {
            // Mouse moves are dropped while the strip's top-level window lacks focus, so items do
            // not hover-highlight.
            if ((m.Msg == (int)WinConst.WM_MOUSEMOVE) 
                && this.suppressHighlighting 
                && (!this.TopLevelControl.ContainsFocus))   
                return;            // Handle Mouse over -> De-highlight (gray) translation

            // The base runs first so its activation result can be inspected and changed.
            base.WndProc(ref m);

            // Turning activate-and-eat into activate lets the first click on an inactive window
            // reach the item, instead of only activating the window.
            if ((m.Msg == (int)WinConst.WM_MOUSEACTIVATE)
                && this.clickThrough
                && (m.Result == (IntPtr)WinConst.MA_ACTIVATEANDEAT))
                m.Result = (IntPtr)WinConst.MA_ACTIVATE;  // Handle Mouse over -> Synthetic clicking
        }

    }
}
