using Ixmebex.Generic.DataTypes.Primitives;
using System.Linq;

namespace Ixmebex.Helpers
{
    /// <summary>
    /// This simple enumeration is used to indicate what type of time stamp is being used on a given sound ping.
    /// This originator can be used for sorting signals in order of occurrence assuming its all from the same device.
    /// </summary>
    public enum TimeOriginator : long
    {
        /// <summary>
        /// Backed by long. Invalid is -1, so a default-initialised value reads as UTC.
        /// </summary>
        Invalid = -1,
        UTC = 0,
        PC = 1
    };
}
