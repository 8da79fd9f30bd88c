/*
 * Win32 message numbers and WM_MOUSEACTIVATE return codes that the WndProc overrides of
 * MenuStripClickThrough and ToolStripEx compare against and return.
 */
namespace Ixmebex.UIControls
{
    /// <summary>
    /// Windows message constants.
    /// </summary>
    public class WinConst
    {
        public const uint WM_MOUSEMOVE = 0x0200;

        public const uint WM_MOUSEACTIVATE = 0x21;
        public const uint MA_ACTIVATE = 1;
        public const uint MA_ACTIVATEANDEAT = 0x2;
        public const uint MA_NOACTIVATE = 0x3;
        public const uint MA_NOACTIVATEANDEAT = 0x4;
    }
}
