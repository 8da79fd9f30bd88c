using System.Globalization;

namespace Ixmebex.UISubseaINS.Properties
{
    /// <summary>
    /// The program's resources class; it holds the culture the program fixes at start-up.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Culture used for resource look-ups and, through Program.Main, for number and date
        /// formatting on the UI thread.
        /// </summary>
        internal static CultureInfo Culture { get; set; }
    }
}
