/*
 * Feeds unit reply lines, a CPU-load telegram and dongle XML to the static parsers, then checks
 * the stored values and the change events they raise. LodestarCfg.ParseLine hands a line to the
 * parser that claims it, echoes it to ReceiveLine subscribers and returns whether it was claimed.
 * The handlers are static subscriptions, so each test removes them in finally blocks. Event counts
 * are checked exactly, so a parser that raises one event too many fails.
 */
using System;
using System.Xml;
using Ixmebex.ALogPage;
using Ixmebex.GyroCompass;
using Ixmebex.LeverArmsPage;
using Ixmebex.LicenseInfo;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;
using Ixmebex.TimePage;
using Xunit;

namespace Decoding.Tests
{
    public class UnitReplyTests
    {
        /// <summary>
        /// The configuration singletons are created before any line is parsed, so that their
        /// parsers are in place.
        /// </summary>
        public UnitReplyTests()
        {
            LeverArmCfg.CheckInitialisation();
            Parser.GetCfg();
            GyroCompassCfg.GetCfg();
            AlogCfg.GetCfg();
            SystemCfg.GetCfg();
            TimeCfg.GetCfg();
        }

        [Fact]
        public void ReplyLinesReachTheirParsersAndRaiseChangeEvents()
        {
            int leverEvents = 0, gyroEvents = 0, alogEvents = 0;
            string echoed = null;
            // One counter for each page's change event.
            GenericPage.PropertyChangedHandler onLever = () => leverEvents++;
            GenericPage.PropertyChangedHandler onGyro = () => gyroEvents++;
            GenericPage.PropertyChangedHandler onAlog = () => alogEvents++;
            GenericPage.ReceiveLine onLine = s => echoed = s;
            LeverArmCfg.SubscribeToListChanged(onLever);
            GyroCompassCfg.SubscribeToListChanged(onGyro);
            AlogCfg.SubscribeToListChanged(onAlog);
            LodestarCfg.SubscribeToReceiveLine(onLine);
            try
            {
                // VEH rather than IMU at the end of the line leaves ImuFrame false.
                Assert.True(LodestarCfg.ParseLine("SUSBL LA 1.5 -2.25 3 VEH"));
                Assert.Equal("SUSBL LA 1.5 -2.25 3 VEH", echoed);
                var susbl = LeverArmCfg.GetSpecificLeverArm(LeverArms.Susbl, false);
                Assert.Equal(new[] { 1.5, -2.25, 3.0 }, susbl.LeverArm);
                Assert.False(susbl.ImuFrame);

                // SYS LA carries a numeric id, 3 here, then three offsets; it raises the second
                // lever-arm event.
                Assert.True(LodestarCfg.ParseLine("SYS LA 3 0.5 0.25 -1"));
                Assert.Equal(new[] { 0.5, 0.25, -1.0 }, LeverArmCfg.FindLeverArmFromId(3).LeverArm);
                Assert.Equal(2, leverEvents);

                // S and W hemispheres turn into negative decimals: 51.5,S gives -51.5 and 1.25,W
                // gives -1.25.
                Assert.True(LodestarCfg.ParseLine("GC LAT 51.5,S,1.25,W"));
                var gc = GyroCompassCfg.GetCfg();
                Assert.Equal(-51.5m, gc.GetLatitude());
                Assert.Equal(-1.25m, gc.GetLongitude());
                Assert.Equal(1, gyroEvents);

                // ALOG channels are numbered from 1 but stored from 0, so channel 2 lands in
                // m_alogs[1] and channel 4 in m_alogs[3]; HDG with COS selects HdgCos, and the
                // number after RP is the lever-arm id.
                Assert.True(LodestarCfg.ParseLine("ALOG 2 PITCH 0.500 RP 3"));
                Assert.True(LodestarCfg.ParseLine("ALOG 4 HDG 1.000 COS RP 0"));
                Assert.True(LodestarCfg.ParseLine("ALOG POWER 1"));
                var alog = AlogCfg.GetCfg();
                Assert.Equal(AlogOutput.Pitch, alog.m_alogs[1].m_output);
                Assert.Equal(0.5, alog.m_alogs[1].m_scale);
                Assert.Equal(3, alog.m_alogs[1].m_leverArm);
                Assert.Equal(AlogOutput.HdgCos, alog.m_alogs[3].m_output);
                Assert.True(alog.GetPower());
                // Each of the three ALOG lines, the POWER one included, raises one event.
                Assert.Equal(3, alogEvents);

                int systemEvents = 0, sensorEvents = 0, timeEvents = 0, ppsEvents = 0;
                GenericPage.PropertyChangedHandler onSystem = () => systemEvents++;
                Action onSensor = () => sensorEvents++;
                GenericPage.PropertyChangedHandler onTime = () => timeEvents++;
                GenericPage.PropertyChangedHandler onPps = () => ppsEvents++;
                SystemCfg.SubscribeToListChanged(onSystem);
                SystemCfg.SubscribeToLodestarSensorType(onSensor);
                TimeCfg.SubscribeToListChanged(onTime);
                TimeCfg.GetCfg().SubscribeToPpsChanged(onPps);
                try
                {
                    var sys = SystemCfg.GetCfg();
                    // Four system lines raise four system events; only IMUSENS raises the
                    // sensor-type event.
                    Assert.True(LodestarCfg.ParseLine("SYS MAC 00:11:22:33:44:55"));
                    Assert.True(LodestarCfg.ParseLine("FIRMWARE 3.1.4.15"));
                    Assert.True(LodestarCfg.ParseLine("SYS IMUSENS 1"));
                    Assert.True(LodestarCfg.ParseLine("UART Port 2"));
                    // The MAC bytes are swapped in pairs: 00 11, 22 33, 44 55 become 11 00, 33 22,
                    // 55 44.
                    Assert.Equal("110033225544", sys.MacAddress);
                    Assert.Equal("3.1.4.15", sys.FirmwareVersion);
                    // IMUSENS 1 maps to Sprint700, the same type that the dongle's SensorType 1
                    // maps to below.
                    Assert.Equal(SprintSensorType.Sprint700, sys.LodestarSensorType);
                    Assert.True(sys.IsLodestarSensorTypeInitialised && sys.Initialised);
                    Assert.Equal(4, systemEvents);
                    Assert.Equal(1, sensorEvents);

                    // The CPU load arrives as a telegram and reaches the system parser through the
                    // message parser.
                    var tw = new Ixmebex.A5Wrapper.TelegramWrapper
                    {
                        m_tuid = new Ixmebex.HubHelper.TelegramUid(0, (ushort)TelegramCfg.TelegramMsgs.Progress_2),
                        m_data = System.Text.Encoding.ASCII.GetBytes("CPU 42.5\r\n")
                    };
                    new Ixmebex.MessageParser.ParseBytes().ProcessData(ref tw);
                    // The CPU text is stored without its CR LF.
                    Assert.Equal("42.5", sys.CpuLoad);

                    var time = TimeCfg.GetCfg();
                    Assert.True(LodestarCfg.ParseLine("TSYS SOURCE GPZDA_1PPS"));
                    Assert.True(LodestarCfg.ParseLine("TSYS PPS 3"));
                    // GPZDA_1PPS is source index 2 in the time page's list, and the PPS port is
                    // kept as the text 3.
                    Assert.Equal(2, time.GetSourceIndex());
                    Assert.Equal("3", time.m_sPpsPort);
                    Assert.Equal(2, timeEvents);
                    // Both TSYS lines raise the list event, but only the PPS line raises the PPS
                    // event.
                    Assert.Equal(1, ppsEvents);

                    // Each GPZDA line sets the ZDA time from its own fields, in the first minute of
                    // an hour too.
                    LodestarCfg.ParseLine(":0123456789AB,{$GPZDA,123045.00,07.03.2021");
                    LodestarCfg.ParseLine(":0123456789AB,{$GPZDA,130012.00,08.03.2021");
                    // The second line wins: 130012 reads as 13:00:12, with the date taken from
                    // that line's own date field, so a time in minute 0 of an hour is still read
                    // correctly.
                    Assert.Equal(new DateTime(2021, 3, 8, 13, 0, 12), time.m_dtZdaTime);
                }
                finally
                {
                    SystemCfg.UnsubscribeToListChanged(onSystem);
                    SystemCfg.UnsubscribeFromLodestarSensorType(onSensor);
                    TimeCfg.UnsubscribeToListChanged(onTime);
                    TimeCfg.GetCfg().UnsubscribeToPpsChanged(onPps);
                }

                // A line no parser claims is only echoed.
                Assert.False(LodestarCfg.ParseLine("HELLO"));
                // An unclaimed line still reaches ReceiveLine subscribers, while ParseLine returns
                // false.
                Assert.Equal("HELLO", echoed);
            }
            finally
            {
                LeverArmCfg.UnsubscribeToListChanged(onLever);
                GyroCompassCfg.UnsubscribeToListChanged(onGyro);
                AlogCfg.UnsubscribeToListChanged(onAlog);
                LodestarCfg.UnsubscribeToReceiveLine(onLine);
            }
        }

        [Fact]
        public void LeverArmReplyWithSeveralEntriesStoresEachOne()
        {
            // One message holds two SYS LA entries and each id must be stored; the ?. turns a
            // missing id 6 into a failed assert instead of a NullReferenceException.
            Assert.True(Parser.GetCfg().ParseMsg("SYS LA 5 1 2 3 SYS LA 6 4 5 6"));
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, LeverArmCfg.FindLeverArmFromId(5).LeverArm);
            Assert.Equal(new[] { 4.0, 5.0, 6.0 }, LeverArmCfg.FindLeverArmFromId(6)?.LeverArm);
        }

        [Fact]
        public void DongleReplySetsLicenceDetailsAndRaisesEvent()
        {
            LicenseDetails got = null;
            Action<LicenseDetails> handler = d => got = d;
            SprintLicense.SubscribeToLicenseDetails(handler);
            try
            {
                var doc = new XmlDocument();
                // AidingEnabled 13 is 8+4+1, binary 1101, so bits 0, 2 and 3 are set and bit 1 is
                // clear.
                doc.LoadXml("<GTDD Valid=\"True\" ReplyMsg=\"\" Expires=\"\" ExpiresInfo=\"2030-01-31 12:00:00 (UTC)\" ExpiresType=\"Fixed Date\" " +
                            "AidingEnabled=\"13\" DongleTampered=\"False\" SensorType=\"1\" />");
                SprintLicense.ParseDongleInfo(doc.DocumentElement);
                var d = SprintLicense.GetLicenseDetails();
                Assert.True(d.Susbl);          // bit 0
                Assert.False(d.LBL);           // bit 1
                Assert.True(d.GPS);            // bit 2
                Assert.True(d.DVL);            // bit 3
                Assert.Equal(SprintSensorType.Sprint700, d.ImuSensorType);
                // The ExpiresInfo text, with its (UTC) suffix, is parsed into ExpiredDate.
                Assert.Equal(new DateTime(2030, 1, 31, 12, 0, 0), d.ExpiredDate);
                // The event passes the very object that GetLicenseDetails returns.
                Assert.Same(d, got);

                // An invalid key enables no aiding, whatever the mask says.
                doc.LoadXml("<GTDD Valid=\"False\" ReplyMsg=\"No key\" Expires=\"\" ExpiresInfo=\"\" ExpiresType=\"\" " +
                            "AidingEnabled=\"255\" DongleTampered=\"False\" SensorType=\"9\" />");
                // d is not fetched again: the second parse updates the same details object in
                // place.
                SprintLicense.ParseDongleInfo(doc.DocumentElement);
                Assert.False(d.Susbl || d.GPS || d.DVL || d.ExternalPosition);
                // SensorType 9 has no mapping, so the sensor type is Unknown.
                Assert.Equal(SprintSensorType.Unknown, d.ImuSensorType);
            }
            finally
            {
                SprintLicense.UnsubscribeToLicenseDetails(handler);
            }
        }
    }
}
