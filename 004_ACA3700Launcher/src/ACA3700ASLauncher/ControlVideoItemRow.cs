/*
 * Holds the data for one training-video list row: a display name and the full file path.
 */
namespace ACA3700ASLauncher;

using System.Windows;
using System.Windows.Controls;
using ACA3700WobblerUI;

public partial class ControlVideoItemRow
{
    public string VideoName { get; set; }
    public string ThumbName { get; set; }
}
