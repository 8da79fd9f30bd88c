using Ixmebex.Security.DDS;

namespace Ixmebex.WeltaVio
{
    /// <summary>
    /// Holds information about a given application instance filtered by users categories
    /// </summary>
    public class ApplicationInfo
    {
        /// <summary>
        /// The product category (mapped from eProductMapType of the DDS) for example INSApps, MapEarth, Sprint/Insonize5K
        /// </summary>
        public eProductMapType RootProduct { get; set; } = eProductMapType.eINSApps;

        /// <summary>
        /// The users category of product for example  @eINSAppType (INSApps)  or @eINSProductType (Sprint/Insonize5K)
        /// </summary>
        public int Application { get; set; } = 1;
    }
}
