/*
 * Defines the progress states reported to listeners and the upgrade classification set for each
 * board.
 */
namespace SyneTra.Model
{
    public enum UpgradeStatus
    {
        None,
        Pending,
        OnProgress,
        RestartingFW,
        FWRestarted,
        Success,
        Failure
    }

    public enum UpgradeType
    {
        NA,
        Invalid,
        Upgrade,
        Downgrade,
        Same
    }
}
