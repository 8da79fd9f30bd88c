using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Menu strip which can synthetically invoke its first menu item
    /// </summary>
    public class MenuStripEx : MenuStrip
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        public MenuStripEx()
        {
        }

        /// <summary>
        /// Invoke the first menu item. Useful for when a context menu pops up, but the user
        /// then switches focus to something else, and doesn't have a chance to right click again.
        /// </summary>
        public void InvokeFirstMenu()
        {
            // An empty strip does nothing.
            if (Items.Count > 0)
            {
                // Raises a left-button press with one click at client point (0,0). Whatever item
                // sits at that corner is selected, and that is expected to be the first item.
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1,0,0,0));                    // Synthetically select item.
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
