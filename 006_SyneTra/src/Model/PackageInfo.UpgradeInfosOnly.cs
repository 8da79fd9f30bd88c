/*
 * Holds the upgrade list parsed from a package; null means nothing is loaded.
 */
using System.Collections.Generic;

namespace SyneTra.Model
{
    public class PackageInfo
    {
        public List<UpgradeInfo> UpgradeInfos { get; set; }
    }
}
