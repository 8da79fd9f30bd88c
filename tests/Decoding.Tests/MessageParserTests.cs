/*
 * Checks that ParseBytes turns telegrams of each message type into named parameter values,
 * observation values or events. Telegram wraps an ASCII sentence or a byte array with a type id
 * and a lever-arm byte in a TelegramUid; ParseBytes.ProcessData picks a parser from that type, and
 * GetParsedTelegram gives the last result. Binary cases build byte arrays with fields at fixed
 * offsets, and the OPSI case builds a CRC-16 frame with OpsiFrame. Some parsers report through
 * static subscriptions, so those tests subscribe before ProcessData, wait on an event or queue,
 * and unsubscribe in finally. The last tests load the default telegram list and check that
 * malformed input is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.MessageParser;
using Ixmebex.PageInterfaces;
using Ixmebex.UID;
using Xunit;
using Msgs = Ixmebex.PageInterfaces.TelegramCfg.TelegramMsgs;

namespace Decoding.Tests
{
    public class MessageParserTests
    {
        /// <summary>
        /// The first argument of TelegramUid carries the lever-arm index and the second the message
        /// type; the 6-byte time stamp is left all zero.
        /// </summary>
        private static TelegramWrapper Telegram(Msgs type, byte[] data, byte leverArm = 0)
        {
            return new TelegramWrapper
            {
                m_tuid = new TelegramUid(leverArm, (ushort)type),
                m_data = data,
                m_timeStamp = new byte[6],
                m_dtTime = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Encoding.ASCII replaces any character outside ASCII with '?', so the sentences here are
        /// kept ASCII.
        /// </summary>
        private static TelegramWrapper Telegram(Msgs type, string sentence, byte leverArm = 0) => Telegram(type, Encoding.ASCII.GetBytes(sentence), leverArm);

        [Fact]
        public void AsciiSentencesDecodeIntoNamedValues()
        {
            // Each case gives one parameter of the sentence and its expected text, as in the
            // sentence: leading zeros and signs such as "-06.39" or "+0000123456" are kept, not
            // reformatted.
            var cases = new (Msgs type, string sentence, string name, string value)[]
            {
                (Msgs.Heading, "$GPTHS,103.30,M*1E\r\n", "Heading", "103.30"),
                (Msgs.HEHDT, "$HEHDT,254.12,T*2C\r\n", "Heading", "254.12"),
                (Msgs.PRDID, "$PRDID,-10.01,-13.50,026.38*50\r\n", "Roll", "-13.50"),
                (Msgs.TemperaturePressure, "$PHTRO,-06.39,P,-174.90,T*6E\r\n", "Pitch", "-06.39"),
                (Msgs.DPT, "$SDDPT,12.5,0.5,100.0*00\r\n", "WaterDepth", "12.5"),
                (Msgs.IxmebexPressure, "$PSONDEP,123.4,0.2,M*1A\r\n", "Depth", "123.4"),
                (Msgs.OtherDepthMeter, "$PRDXDEPTH,101530.5,56.25,0.05,x*4F\r\n", "Depth", "56.25"),
                (Msgs.Time_2, ":101530250 001234-000567 012345 5A\r\n", "Heading", "012345"),
                (Msgs.SVSPosition_2, " 1502.25\r\n", "SpeedOfSound", "1502.25"),
                (Msgs.TSS3, ":R 0010  0012F-0034  0056\r\n", "Roll", "-0034"),
                (Msgs.TSS1, ":0A1B2C -0012F-0034  0056\r\n", "Heave", "-0012"),
                (Msgs.HeadRoll, ":19503 -0012F 0034 -0056M\r\n", "Pitch", "-0056"),
                (Msgs.IxmebexPressurePPM, "*0001101.340\r\n", "MeasurementData", "101.340"),
                (Msgs.IxmebexPressurekPa, "*0006101.340\r\n", "MeasurementData", "101.340"),
                (Msgs.DXcd, "1519.93\tM/S\t213.47\tdbar\t18.092\tC\t1.90\tmS/cm\r\n", "Depth", "213.47"),
                (Msgs.IxmebexMM, "$PSIMSSB,123045.50,B01,A,,C,H,M,10.5,-20.25,100.0,0.5,N,,*00\r\n", "Y", "-20.25"),
                (Msgs.PSONLBLBCN, "$PSONBCN,4987.993,1359,33.5547985450681,149.897693473625,-65.96289,1.499744,12290*1A\r\n", "BCNAddress", "1359"),
                (Msgs.PSONLBLOBS, "$PSONLOBS,12.5,1359,1.25,1500.1,1499.9,20.5,180.2,0.8,A\r\n", "TravelTime", "1.25"),
                (Msgs.PSONTRG, "$PSONTRG,1A2B,123045.5,2,A,+,10,3E8*00\r\n", "PortNo", "2"),
                (Msgs.ExternalPosition_2, "$PTXPOS,123045.00,5030.1234,N,00130.5678,W,1.5,1.0,45.0,100.5,0.2,*00\r\n", "Depth", "100.5"),
                (Msgs.TritechVisionPressureMeter, "%D00500102" + "12" + "+00250" + "0000101325" + "+00150" + "0000000001" + "0000000002" +
                    "+00000" + "00000" + "+00000" + "00000" + "15000" + "+0000000000" + "000" + "+0000123456" + "12304550\r\n", "Depth", "+0000123456"),
            };
            // One parser decodes every case in turn, so a decode must not depend on the one before
            // it.
            var parser = new ParseBytes();
            foreach (var c in cases)
            {
                var tw = Telegram(c.type, c.sentence);
                // The sentence is the failure message, which shows which case failed.
                Assert.True(parser.ProcessData(ref tw), c.sentence);
                Assert.Equal(c.value, parser.GetParsedTelegram().GetParam(c.name));
            }
        }

        [Fact]
        public void DocumentedSentencesWithSpacesBeforeValuesOrUnitsDecode()
        {
            var parser = new ParseBytes();
            // The value follows several spaces after the header; the parameter still holds only
            // "101.340".
            var tw = Telegram(Msgs.IxmebexPressurekPa, "$P0006*0040      101.340\r\n");
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("101.340", parser.GetParsedTelegram().GetParam("MeasurementData"));

            // Here a space instead of a tab separates a value from its unit, and the depth field
            // is still found.
            tw = Telegram(Msgs.DXcd, "$PRDSVX2DBAR 1519.93\tM/S\t213.47\tdbar\t18.092 C\t1.9022136 mS/cm\r\n");
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("213.47", parser.GetParsedTelegram().GetParam("Depth"));
        }

        [Fact]
        public void GgaSentenceRaisesDecodeEventWithLeverArm()
        {
            TelegramParser got = null;
            MessageParserDecodedDelegate handler = (tp, tw) => got = tp;
            // The GGA parser reports through a static event, so the handler is added before
            // decoding and removed in finally.
            GGA_Parser.SubscribeToDecodeData(handler);
            try
            {
                var tw = Telegram(Msgs.GGA, "$GPGGA,123519.00,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n", leverArm: 4);
                Assert.True(new ParseBytes().ProcessData(ref tw));
                Assert.NotNull(got);
                Assert.Equal("4807.038", got.GetParam("Latitude"));
                Assert.Equal("E", got.GetParam("EW"));
                Assert.Equal(545.4, got.DGetParam("AntennaAltitude"), 6);
                // The lever arm given to TelegramUid (4) comes through on the decoded message.
                Assert.Equal(4, ((IGGAMessage)got).LeverArm);
            }
            finally
            {
                GGA_Parser.UnsubscribeToDecodeData(handler);
            }
        }

        [Fact]
        public void BinaryMessagesDecodeIntoNamedValues()
        {
            var parser = new ParseBytes();

            // Nav: 6-byte time, latitude/longitude/depth int32, then 2-byte fields.
            var nav = new byte[46];
            // SysTime is read from the first six bytes in BitConverter's byte order, so 0x10 in
            // byte 0 reads as 16.
            nav[0] = 0x10;
            // Latitude at 6, longitude at 10 and depth at 14 are int32; the 2-byte fields start at
            // 18, so roll at 20 is the second of them.
            BitConverter.GetBytes(-123456).CopyTo(nav, 6);
            BitConverter.GetBytes(654321).CopyTo(nav, 10);
            BitConverter.GetBytes((short)-250).CopyTo(nav, 20);
            var tw = Telegram(Msgs.Navigation_2, nav);
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("16", parser.GetParsedTelegram().GetParam("SysTime"));
            Assert.Equal("-123456", parser.GetParsedTelegram().GetParam("Latitude"));
            Assert.Equal("654321", parser.GetParsedTelegram().GetParam("Longitude"));
            Assert.Equal("-250", parser.GetParsedTelegram().GetParam("Roll"));

            // Observation status (SVS, ZUPT and ZMD share one layout and get their name set).
            var obs = new byte[12];
            obs[0] = 5;
            // After the 6-byte time: reject count (uint16) at 6 and mahad (float32) at 8, 12 bytes
            // in all.
            BitConverter.GetBytes((ushort)3).CopyTo(obs, 6);
            BitConverter.GetBytes(2.5f).CopyTo(obs, 8);
            tw = Telegram(Msgs.ObservationStatusBinary_ZUPT, obs);
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("3", parser.GetParsedTelegram().GetParam("reject"));
            Assert.Equal("2.5", parser.GetParsedTelegram().GetParam("mahad"));
            // The same layout serves several types, and MessageName comes from the telegram type,
            // here the ZUPT one.
            Assert.Equal("obStZUPT", parser.GetParsedTelegram().GetParam("MessageName"));

            // PRDKELLBIN: time tag, float32 pressure, int16 temperature.
            var kell = new byte[12];
            // Pressure at 6 (float32) and temperature at 10 (int16) fill exactly 12 bytes.
            BitConverter.GetBytes(101.25f).CopyTo(kell, 6);
            BitConverter.GetBytes((short)-12).CopyTo(kell, 10);
            tw = Telegram(Msgs.PRDKELLBIN, kell);
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("101.25", parser.GetParsedTelegram().GetParam("Pressure"));
            Assert.Equal("-12", parser.GetParsedTelegram().GetParam("Temperature"));

            // TimeSys: system time, UTC time, counts since update, standard deviation.
            var ts = new byte[32];
            // The 8-byte write at 0 is partly overwritten by the UTC time at 6; 1000 fits in the
            // low bytes, so nothing of it is lost. The standard deviation is the float32 at 20.
            BitConverter.GetBytes(1000L).CopyTo(ts, 0);
            BitConverter.GetBytes(5000000L).CopyTo(ts, 6);
            BitConverter.GetBytes(0.25f).CopyTo(ts, 20);
            tw = Telegram(Msgs.ObservationStatusBinary_TimeSys, ts);
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("5000000", parser.GetParsedTelegram().GetParam("utcTime"));
            Assert.Equal("0.25", parser.GetParsedTelegram().GetParam("stdDev"));


            // DX matrix: time tag, then nineteen float64 Kalman states.
            var dx = new byte[158];
            // Nineteen float64 states follow the time tag: state 19 starts at 6 + 18 * 8 = 150 and
            // the array ends at 158.
            BitConverter.GetBytes(0.125).CopyTo(dx, 6);
            BitConverter.GetBytes(-7.5).CopyTo(dx, 150);
            tw = Telegram(Msgs.LoadDX, dx);
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("0.125", parser.GetParsedTelegram().GetParam("KalState1"));
            Assert.Equal("-7.5", parser.GetParsedTelegram().GetParam("KalState19"));

            // USBL observation status: time tag, reject, mahad, beacon, type, three residuals.
            var usbl = new byte[27];
            // Reject at 6, mahad at 8, beacon id at 12, type byte at 14, then three float32
            // residuals at 15, 19 and 23, ending at 27.
            BitConverter.GetBytes((ushort)12).CopyTo(usbl, 12);
            usbl[14] = 2;
            BitConverter.GetBytes(-0.5f).CopyTo(usbl, 23);
            tw = Telegram(Msgs.ObservationStatusBinary_USBL, usbl);
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal("12", parser.GetParsedTelegram().GetParam("BCNId"));
            Assert.Equal("-0.5", parser.GetParsedTelegram().GetParam("ResidualDepth"));

            // Pass-through: source and destination port, then the payload for that port pair.
            var queue = new System.Collections.Concurrent.BlockingCollection<PassThroughMessagedParsedData>();
            // The listener is registered for source port 3 and destination port 5, matching the
            // first four bytes of the payload below.
            PassThroughBin_Parser.AddDataListener(queue, 3, 5);
            try
            {
                // Ports are little-endian uint16s (3, 0 and 5, 0), followed by the payload text.
                tw = Telegram(Msgs.PassThroughBin, new byte[] { 3, 0, 5, 0, (byte)'h', (byte)'i' });
                Assert.True(parser.ProcessData(ref tw));
                // Waits up to 5 s for the listener's queue to receive the parsed message.
                Assert.True(queue.TryTake(out var passed, 5000));
                Assert.Equal("hi", passed.ParsedData.GetParam("Data"));
            }
            finally
            {
                PassThroughBin_Parser.RemoveDataListener(queue, 3, 5);
            }

            // Digiquartz pressure framed with the CRC-16 (0xA001) tag framing.
            tw = Telegram(Msgs.IxmebexPressureOPSI, OpsiFrame(14696));
            Assert.True(parser.ProcessData(ref tw));
            // The 24-bit reading 14696 is taken as thousandths, 14.696, then multiplied by the
            // factor in the expected value.
            Assert.Equal(14.696 * 0.6852499325718532, parser.GetParsedTelegram().DGetParam("MeasurementData"), 6);
        }

        [Fact]
        public void Em3000AttitudeFillsObservationValues()
        {
            // Type 9: 0x00 0x90, then roll, pitch, heave (signed hundredths) and heading (hundredths).
            var data = new byte[] { 0x00, 0x90, 0, 0, 0, 0, 0, 0, 0, 0 };
            BitConverter.GetBytes((short)-150).CopyTo(data, 2);
            BitConverter.GetBytes((short)275).CopyTo(data, 4);
            BitConverter.GetBytes((short)-10).CopyTo(data, 6);
            // 35999 exceeds the int16 range, which is why heading is unsigned: 35999 / 100 =
            // 359.99.
            BitConverter.GetBytes((ushort)35999).CopyTo(data, 8);
            // Type 9 is given directly, as the EM3000 attitude id, with no lever arm.
            var tw = new TelegramWrapper { m_tuid = new TelegramUid(0, 9), m_data = data, m_timeStamp = new byte[6] };
            var parser = new ParseBytes();
            Assert.True(parser.ProcessData(ref tw));
            Assert.Equal(-1.5, parser.GetVal(EObservationSubType.Roll), 6);
            Assert.Equal(2.75, parser.GetVal(EObservationSubType.Pitch), 6);
            Assert.Equal(-0.1, parser.GetVal(EObservationSubType.Heave), 6);
            Assert.Equal(359.99, parser.GetVal(EObservationSubType.Heading), 6);
        }

        [Fact]
        public void DvlMessagesRaiseObservationAndPd0IsConvertedToPd4()
        {
            // PD4 as sent: 6-byte header, system configuration at 10, velocities from 11 (mm/s),
            // bottom ranges from 19 (cm).
            var pd4 = new byte[53];
            // Byte 10 holds the system configuration; velocities are mm/s, so 1500 becomes 1.5
            // m/s, and ranges are cm, so 1234 becomes 12.34 m.
            pd4[10] = 0x42;
            BitConverter.GetBytes((short)1500).CopyTo(pd4, 11);
            BitConverter.GetBytes((short)-250).CopyTo(pd4, 13);
            BitConverter.GetBytes((ushort)1234).CopyTo(pd4, 19);
            var got = DecodeDvl(Telegram(Msgs.DvlPDxBinPst, pd4));
            Assert.Equal(0x42, got.SystemConfiguration);
            Assert.Equal(1.5f, got.Velocity[0], 4);
            Assert.Equal(-0.25f, got.Velocity[1], 4);
            Assert.Equal(12.34f, got.BottomRange[0], 3);

            // PD0 (type 0x8d) after a 6-byte header: ensemble header with one data type, a
            // bottom-track section at offset 8.
            var pd0 = new byte[8 + 90];
            // Two 0x7F bytes open the ensemble, byte 5 gives one data type, and the uint16 at 6
            // gives that type's offset, 8.
            pd0[0] = 0x7F; pd0[1] = 0x7F; pd0[5] = 1;
            BitConverter.GetBytes((ushort)8).CopyTo(pd0, 6);
            // The section id at offset 8 is followed by the bottom-track fields the decoder reads.
            BitConverter.GetBytes((ushort)0x0600).CopyTo(pd0, 8);
            BitConverter.GetBytes((ushort)2345).CopyTo(pd0, 8 + 16);   // range beam 1
            BitConverter.GetBytes((short)-800).CopyTo(pd0, 8 + 24);    // velocity X
            BitConverter.GetBytes((short)120).CopyTo(pd0, 8 + 26);     // velocity Y
            // The 6-byte header is added in front; once converted to PD4, -800 mm/s gives -0.8,
            // 120 gives 0.12, and 2345 cm gives 23.45.
            got = DecodeDvl(Telegram(Msgs.DvlPDxBin, new byte[6].Concat(pd0).ToArray()));
            Assert.Equal(-0.8f, got.Velocity[0], 4);
            Assert.Equal(0.12f, got.Velocity[1], 4);
            Assert.Equal(23.45f, got.BottomRange[0], 3);
        }

        [Fact]
        public void DvlDecodeReachesEverySubscriber()
        {
            var pd4 = new byte[53];
            BitConverter.GetBytes((short)1500).CopyTo(pd4, 11);
            using (var first = new ManualResetEventSlim())
            using (var second = new ManualResetEventSlim())
            {
                Action<IDvlPdx> h1 = d => first.Set();
                Action<IDvlPdx> h2 = d => second.Set();
                DVLPDxData_BinParser.SubscribeToDecodeData(h1);
                DVLPDxData_BinParser.SubscribeToDecodeData(h2);
                try
                {
                    var tw = Telegram(Msgs.DvlPDxBinPst, pd4);
                    Assert.True(new ParseBytes().ProcessData(ref tw));
                    // Both handlers must be signalled, which shows the decode is sent to each
                    // subscriber and does not stop after the first.
                    Assert.True(first.Wait(5000) && second.Wait(5000));
                }
                finally
                {
                    DVLPDxData_BinParser.UnsubscribeFromDecodeData(h1);
                    DVLPDxData_BinParser.UnsubscribeFromDecodeData(h2);
                }
            }
        }

        /// <summary>
        /// Subscribes before decoding and waits up to 5 s for the DVL event, then unsubscribes in
        /// finally so the static subscription does not outlast the call; returns the decoded
        /// message.
        /// </summary>
        private static IDvlPdx DecodeDvl(TelegramWrapper tw)
        {
            IDvlPdx got = null;
            using (var done = new ManualResetEventSlim())
            {
                Action<IDvlPdx> handler = d => { got = d; done.Set(); };
                DVLPDxData_BinParser.SubscribeToDecodeData(handler);
                try
                {
                    Assert.True(new ParseBytes().ProcessData(ref tw));
                    Assert.True(done.Wait(5000));
                }
                finally
                {
                    DVLPDxData_BinParser.UnsubscribeFromDecodeData(handler);
                }
            }
            return got;
        }

        [Fact]
        public void BistMessageReportsFirmwareAndImuFlags()
        {
            var data = new byte[48];
            // The version words are stored build first and major last, the reverse of the order
            // checked below.
            BitConverter.GetBytes((ushort)7).CopyTo(data, 6);    // build
            BitConverter.GetBytes((ushort)3).CopyTo(data, 8);    // interim
            BitConverter.GetBytes((ushort)2).CopyTo(data, 10);   // minor
            BitConverter.GetBytes((ushort)1).CopyTo(data, 12);   // major
            // IMU flags are a 64-bit value at 14, compared as the BistImu flags type.
            BitConverter.GetBytes(0x5UL).CopyTo(data, 14);
            IBist got = null;
            Action<IBist> handler = b => got = b;
            BIST_BinParser.SubscribeToMessage(handler);
            try
            {
                var tw = Telegram(Msgs.ObservationStatusBinary_Sys, data);
                Assert.True(new ParseBytes().ProcessData(ref tw));
                Assert.Equal(new[] { 1, 2, 3, 7 }, new int[] { got.FirmwareVersion.Major, got.FirmwareVersion.Minor, got.FirmwareVersion.Interim, got.FirmwareVersion.Build });
                Assert.Equal((BistImu)0x5UL, got.Imu);

                tw = Telegram(Msgs.ObservationStatusBinary_Sys, new byte[47]);
                // One byte short of 48 and the message is rejected.
                Assert.False(new ParseBytes().ProcessData(ref tw));
            }
            finally
            {
                BIST_BinParser.UnsubscribeToMesssage(handler);
            }
        }

        [Fact]
        public void DefaultTelegramListMatchesTheMessageIds()
        {
            // The settings file is seeded from this resource (InsConsole Settings).
            var stream = System.Reflection.Assembly.Load("PageInterfaces").GetManifestResourceStream("Ixmebex.PageInterfaces.DefaultTelegrams.xml");
            Assert.NotNull(stream);
            var doc = new System.Xml.XmlDocument();
            doc.Load(stream);
            Assert.True(Ixmebex.Helpers.XmlSupport.XmlLoad(doc.DocumentElement).TryGetChild(TelegramCfg.m_configListId, out var xl));
            TelegramCfg.LoadConfig(xl);

            // With the second argument true, "NAV" finds the navigation telegram.
            Assert.Equal((ushort)Msgs.Navigation_2, TelegramCfg.FindTelegramFromMsgName("NAV", true).m_nId);
            Assert.Equal((ushort)Msgs.IxmebexMM, TelegramCfg.FindTelegramFromMsgName("psimssb", false).m_nId);
            // The same name "psimssb" is found with the second argument false and gives null with
            // it true.
            Assert.Null(TelegramCfg.FindTelegramFromMsgName("psimssb", true));
            Assert.Equal("ObStSUSBL", TelegramCfg.FindTelegramFromId((ushort)Msgs.ObservationStatusBinary_USBL).ToString());
            // The EM3000 attitude telegram lists the values ParseBytes.GetVal gives for it.
            Assert.Equal(new[] { EObservationSubType.Roll, EObservationSubType.Pitch, EObservationSubType.Heave, EObservationSubType.Heading },
                TelegramCfg.FindTelegramFromId(9).m_subTypes.ToArray());
        }

        [Fact]
        public void MalformedMessagesAreRejected()
        {
            var parser = new ParseBytes();
            // Each entry fails for its own reason, shown beside it: a non-numeric field, a byte
            // array one short of its layout, a message with no known layout, or a type with no
            // parser.
            var rejected = new List<TelegramWrapper>
            {
                Telegram(Msgs.Heading, "$GPTHS,abc,M*1E\r\n"),             // heading not a number
                Telegram(Msgs.Navigation_2, new byte[45]),                 // Nav must be 46 bytes
                Telegram(Msgs.PRDKELLBIN, new byte[11]),                   // PRDKELLBIN must be 12 bytes
                Telegram(Msgs.ObservationStatusBinary_TimeSys, new byte[31]),
                Telegram(Msgs.ObservationStatusBinary_ZMD, new byte[11]),  // status needs 12 bytes
                Telegram(Msgs.LoadDX, new byte[157]),                      // DX matrix needs 158 bytes
                new TelegramWrapper { m_tuid = new TelegramUid(0, 9), m_data = new byte[9] }, // EM3000 is 10 bytes
                Telegram(Msgs.PSON1, "$PSON1,1,2,3*00\r\n"),               // no layout known
                Telegram((Msgs)255, "CPU 1"),                              // no parser registered
            };
            var badCrc = OpsiFrame(14696);
            // Flipping one bit of the reading's low byte leaves the stored CRC unchanged, so the
            // frame fails its check.
            badCrc[2] ^= 0x01;
            rejected.Add(Telegram(Msgs.IxmebexPressureOPSI, badCrc));
            foreach (var tw in rejected)
            {
                // The foreach variable cannot be passed by ref, so it is copied to a local first.
                var t = tw;
                Assert.False(parser.ProcessData(ref t), $"type {tw.m_tuid.MsgType}, {tw.m_data.Length} bytes");
            }
        }

        /// <summary>
        /// Start byte, payload (status byte + 24-bit reading), CRC-16 low byte first, end byte.
        /// </summary>
        private static byte[] OpsiFrame(int reading)
        {
            // Status byte 1, then the 24-bit reading low byte first: 14696 = 0x3968 gives 0x68,
            // 0x39, 0x00.
            var payload = new List<byte> { 0x01, (byte)reading, (byte)(reading >> 8), (byte)(reading >> 16) };
            // CRC-16 with start value 0xFFFF and reflected polynomial 0xA001, one bit at a time,
            // over the payload only.
            ushort crc = 0xFFFF;
            foreach (var b in payload)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            // The CRC goes low byte first, after the payload.
            payload.Add((byte)crc);
            payload.Add((byte)(crc >> 8));
            // 0x7E opens the frame and 0x0D closes it; neither is covered by the CRC.
            return new[] { (byte)0x7E }.Concat(payload).Concat(new[] { (byte)0x0D }).ToArray();
        }
    }
}
