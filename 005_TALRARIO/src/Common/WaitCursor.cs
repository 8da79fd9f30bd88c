using System;
using System.Windows.Input;

namespace TALRARIO
{
    /// <summary>
    /// Shows the wait cursor until disposed; disposing gives back the normal cursor.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        public WaitCursor()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
