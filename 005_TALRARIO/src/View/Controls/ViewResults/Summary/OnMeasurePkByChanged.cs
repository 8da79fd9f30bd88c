using RSTReader;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>Defines delegate to handler measure pk by changed.</summary>
    public delegate void _OnMeasurePeakByChange(object Sender, int channelIndex, MeasurePeakBy PeakMetod);
}
