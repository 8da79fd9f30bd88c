/*
 * Declares BaseSuperDelegate, an event handler signature that passes a whole list of EventArgs at
 * once.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;

#endregion Using Directives

namespace Ixmebex.Generic.DataTypes.Primitives
{
    public delegate void BaseSuperDelegate(object sender, IList<EventArgs> eaList);

}
