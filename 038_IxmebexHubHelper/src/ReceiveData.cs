using System;

namespace Ixmebex.HubHelper { 
    /// <summary>
    ///     Event handler that indicates that a new piece of data has been received.
    /// </summary>
    /// <param name="sender">
    ///     The object that is returning the event.
    /// </param>
    /// <param name="args">
    ///     Event Args
    /// </param>
    public delegate void ReceiveData(object sender, EventArgs args);
}
