using System;

namespace Ixmebex.Generic.DataTypes.Primitives
{
    /// <summary>
    /// Base delegate definition to be used for user event registrations.
    /// </summary>
    /// <param name="sender">delegate sender, may be null</param>
    /// <param name="ea">standard framework EventArgs</param>
    public delegate void BaseDelegate(object sender, EventArgs ea);
}

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Delegate useful for functions that have return values.
    /// </summary>
    public delegate R GenericDelegate<T, R>(T Input);
}
