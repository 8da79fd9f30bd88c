/*
 * Renders one bitmap per peak of a channel by reusing the window's single plot control. For each
 * peak it clears the plot and draws the raw points between the peak's start and end marks. It then
 * annotates the apex with the peak's number and sample name, fits the axes and snapshots the plot.
 * Because the plot is shared, each pass must clear it before drawing.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using SyviRix;
using static TALRARIO.View.ControlChannelGraph;
using GalmeTro;
using RSTReader;
using System.Windows.Controls;
using System.Windows.Media;


namespace TALRARIO.View
{
    public partial class SegmentedGraph : Window
    {
        public SegmentedGraph()
        {
            InitializeComponent();
        }

        public List<System.Drawing.Bitmap > GetSegmentedPeakBitmaps(ChannelsData1 channelData, List <GridRowData > PeakList )
        {
            List<System.Drawing.Bitmap> lstBitmaps = new List<System.Drawing.Bitmap>(channelData.ResultPeak.ListPeakInfoData.Count);

            for (int k = 0; k < channelData.ResultPeak.ListPeakInfoData.Count; k++)
            {
                string strSampleName = "";
                plot.Clear();

                plot.SetAxesTitles(LocalizedStrings.GetLocalizedString("IDS_TIME"),
                    LocalizedStrings.GetLocalizedString("IDS_DETECTOR_SIGNAL"));
                plot.DisplayMode = GalmeTro.GraphControl.GraphControlDisplayMode.Zoom;
                plot.AddChannel("MyChannel", "Channel1", System.Drawing.Color.Red);
               
                PeakInfoData peakData = channelData.ResultPeak.ListPeakInfoData[k];

                // PeakMarks holds apex, start and end at indices 0, 1 and 2, used as indices into
                // the raw data arrays.
                int ipeakstart = (int)peakData.PeakMarks[1];
                int ipeakend = (int)peakData.PeakMarks[2];
                int ipeakapex = (int)peakData.PeakMarks[0];

                // The end mark is exclusive, so the point at ipeakend is not plotted.
                for (int i = ipeakstart; i < ipeakend; i++)
                    plot.AddPoint(0, channelData.RawData.XValues[i], channelData.RawData.YValues[i]); 

                double baseStart = peakData.BaselineStartValue;
                double baseEnd = peakData.BaselineEndValue;

                int ipeakMax = ipeakapex;
                // Despite its name, this holds the signal (Y) value at the apex.
                double xValuePeak = (double)channelData.RawData.YValues[ipeakMax];
                // Linear baseline height at the apex; for example, start 10, end 20, apex 15 and
                // baseline 1 to 3 give 1 + 5*2/10 = 2.
                double yValueBase = baseStart + ((ipeakapex - ipeakstart) * (baseEnd  - baseStart ) / (ipeakend - ipeakstart));
                // PeakList may have fewer rows than there are peaks; in that case the sample name
                // stays empty.
                if (PeakList.Count > k)
                {
                   
                    strSampleName = PeakList[k].SeqRow.SampleName;
                }
                plot.AddAnnotation(peakData.SectionName + "-" + peakData.StartTime, ((k + 1).ToString())+ " " + strSampleName , (double)ipeakMax, xValuePeak, yValueBase, System.Drawing.Color.Green);

                plot.SetXAxisSpan(ipeakstart - 5 , ipeakend + 5);
                // Leaves 10% headroom above the channel maximum; for example, a max of 200 gives a
                // top of 220.
                plot.SetYAxisSpan(plot.GetChannel(0).YMin , plot.GetChannel(0).YMax + plot.GetChannel(0).YMax* 0.1);

                lstBitmaps.Add(plot.GetBitmap());
            }

            return lstBitmaps;
        }
    }
}
