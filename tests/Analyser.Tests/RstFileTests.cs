/*
 * Writes an RSTData with RSTFileReader.Write, reads it back with Read, and checks that the header,
 * sample table, method settings and raw results survive. The other tests check the
 * single-precision hex form of raw samples, the failed read of a missing file, and an old-version
 * file whose sections after the header are left empty. The constructor reads TestData.Root so that
 * files go into the shared temporary folder.
 */
using System.Collections.Generic;
using System.IO;
using RSTReader;
using Xunit;

namespace Analyser.Tests
{
    public class RstFileTests
    {
        public RstFileTests()
        {
            Assert.NotNull(TestData.Root);
        }

        private static string NewPath(string name)
        {
            return Path.Combine(TestData.Root, name);
        }

        [Fact]
        public void RstFileIsWrittenAndReadBackWithItsSections()
        {
            var data = new RSTData();
            data.m_RSTFileHeader.Name = "Run42";
            data.m_RSTFileHeader.InstrumentID = "I1";

            data.m_SampleTable.SampleTableName = "Tray A";
            data.m_SampleTable.Rows = 1;
            // Fields are separated by backticks. The reads below show the second field taken as
            // Name and the fourth as Reps.
            data.m_SampleTable.ListSampleTableRow.Add(new SampleTable.SampleTableRow("1`Blank`SPL`2`1`1`0`first", 1));

            // Only channel 1 is enabled, so the read-back can show that channel 0 stays disabled
            // and that ActiveDetectorCount is 1.
            RSTMethodChannel channel = data.m_Method.MethodChannels[1];
            channel.Enabled = true;
            channel.MethodName = "Nitrate";
            channel.DetectorType = DetectorTypes.Amperometric;
            channel.MethodCalibration.ConversionFactor = 2.5;
            channel.MethodCalibration.CurveFittingMethod = CurveFitting.SecondOrder;
            channel.HeaterSettings.HeaterSetPoint = 37.5;
            channel.MethodPeakSettings.MeasurePeak = MeasurePeakBy.Area;
            channel.MethodQualityControl.OverRangeSampleAction = QCSetActions.StopRun;
            data.m_Method.MethodChassises[2].AtStartPumpSpeed = 30;
            data.m_Method.Primary.CupType = CupTypes.Cup3;

            data.m_Result.Channels = 1;
            var resultChannel = new ChannelsData1(0) { ChannelIdx = 1 };
            // 1.0, −2.5 and 1000.25 are exact in single precision, so they survive the float hex
            // encoding without rounding and can be compared exactly.
            resultChannel.RawData.YValues = new List<double> { 1.0, -2.5, 1000.25 };
            data.m_Result.ChannelsData.Add(resultChannel);

            string path = NewPath("run42.RST");
            // The log is written to its own file beside the RST file.
            Assert.True(RSTFileReader.Write(path, data, NewPath("rst.log")));

            RSTData back;
            Assert.True(RSTFileReader.Read(path, out back));
            Assert.Equal("Run42", back.m_RSTFileHeader.Name);
            Assert.Equal("I1", back.m_RSTFileHeader.InstrumentID);
            // Write stamps the current FILE_VERSION into the header.
            Assert.Equal(RSTFileHeader.FILE_VERSION, back.m_RSTFileHeader.Version);

            Assert.Equal("Tray A", back.m_SampleTable.SampleTableName);
            Assert.Equal("Blank", back.m_SampleTable.ListSampleTableRow[0].Name);
            Assert.Equal(2, back.m_SampleTable.ListSampleTableRow[0].Reps);

            Assert.Equal(data.m_Method.MethodChannels.Count, back.m_Method.MethodChannels.Count);
            RSTMethodChannel readChannel = back.m_Method.MethodChannels[1];
            Assert.True(readChannel.Enabled);
            Assert.False(back.m_Method.MethodChannels[0].Enabled);
            Assert.Equal("Nitrate", back.m_Method.GetMethodName(1));
            Assert.Equal(DetectorTypes.Amperometric, readChannel.DetectorType);
            Assert.Equal(2.5, back.m_Method.GetConversionFactor(1));
            Assert.Equal(CurveFitting.SecondOrder, back.m_Method.GetCurveFitting(1));
            Assert.Equal(37.5, readChannel.HeaterSettings.HeaterSetPoint);
            Assert.Equal(MeasurePeakBy.Area, back.m_Method.GetMeasurePeakBy(1));
            Assert.Equal(QCSetActions.StopRun, readChannel.MethodQualityControl.OverRangeSampleAction);
            Assert.Equal(30, back.m_Method.MethodChassises[2].AtStartPumpSpeed);
            Assert.Equal(CupTypes.Cup3, back.m_Method.Primary.CupType);
            Assert.Equal(1, back.m_Method.ActiveDetectorCount);

            ChannelsData1 readResult = back.m_Result.GetChannelsData(0);
            Assert.Equal(new List<double> { 1.0, -2.5, 1000.25 }, readResult.RawData.YValues);
        }

        [Fact]
        public void RawSamplesAreSinglePrecisionHexLowByteFirst()
        {
            // 1.0 as an IEEE single is 3F800000; written low byte first, that becomes 0000803F.
            Assert.Equal("0000803F", RSTFileReader.GetHexString(1.0));
            Assert.Equal(-2.5, RSTFileReader.DecodeHexBytes(RSTFileReader.GetHexString(-2.5)));
            Assert.Equal(1.0, RSTFileReader.DecodeHexBytes("0000803F"));
        }

        [Fact]
        public void MissingFileIsNotRead()
        {
            RSTData data;
            Assert.False(RSTFileReader.Read(NewPath("none.RST"), out data));
            // A failed read also sets the out value to null.
            Assert.Null(data);
        }

        [Fact]
        public void OldVersionFileKeepsOnlyItsHeader()
        {
            string path = NewPath("old.RST");
            // The file is read as an old version: the header name is still taken, but the sample
            // table after it stays empty even though it is present in the text.
            File.WriteAllText(path, "[RST]\nVersion=100\nName=Old\n[Sample Table]\nSampleTableName=Tray B\n");

            RSTData data;
            Assert.True(RSTFileReader.Read(path, out data));
            Assert.Equal("Old", data.m_RSTFileHeader.Name);
            Assert.Equal("", data.m_SampleTable.SampleTableName);
        }
    }
}
