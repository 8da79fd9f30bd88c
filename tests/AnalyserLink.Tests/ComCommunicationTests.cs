/*
 * Checks the serial Modbus layer at two levels: packet classes are encoded and parsed in memory,
 * and ComPortHandler is driven over a pseudo-terminal pair. The pair's far end is either a
 * ModbusResponder holding preset registers and coils, or a peer thread that sends malformed or
 * delayed replies. xUnit builds a new ComPortHandlerTests instance for each test, so the
 * constructor opens a fresh handler on PortA every time and Dispose closes the handler, any
 * responder and the pair. Outcomes are checked as ComPort.Result values, and exception replies put
 * their exception code into the caller's output list.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using ComCommunication;
using Xunit;

namespace AnalyserLink.Tests
{
    public class ModbusPacketTests
    {
        /// <summary>
        /// Both helpers use ASCII, so each byte maps to one character of the Modbus ASCII frame
        /// text and back.
        /// </summary>
        static string Text(List<byte> bytes) { return Encoding.ASCII.GetString(bytes.ToArray()); }
        static List<byte> Bytes(string text) { return new List<byte>(Encoding.ASCII.GetBytes(text)); }

        [Fact]
        public void AsciiRequestCarriesLrcAndFraming()
        {
            // Expected frame worked out: 01+03+00+10+00+02 sums to 0x16, and the LRC is its two's
            // complement, 0x100-0x16 = 0xEA, written as hex digits between the leading colon and
            // the CR LF; the Data value 2 is the register count 0002.
            ModbusAsciiPacket packet = new ModbusAsciiPacket(true, 1, FunctionCode.READ_HOLDING_REGISTERS, 0x10);
            packet.Data.Add(2);
            Assert.Equal(":010300100002EA\r\n", Text(packet.ToByteStream(true)));
        }

        [Fact]
        public void RtuRequestSendsCrcLowByteFirst()
        {
            // Reads one register at address 0 on unit 1; the two trailing bytes are the CRC 0x0A84
            // with its low byte 0x84 first, the reverse of the big-endian fields before it.
            ModbusRTUPacket packet = new ModbusRTUPacket(true, 1, FunctionCode.READ_HOLDING_REGISTERS, 0);
            packet.Data.Add(1);
            Assert.Equal(new byte[] { 1, 3, 0, 0, 0, 1, 0x84, 0x0A }, packet.ToByteStream(true));
        }

        [Fact]
        public void MultipleRegisterRequestRoundTrips()
        {
            ModbusRTUPacket request = new ModbusRTUPacket(true, 7, FunctionCode.PRESET_MULTIPLE_REGISTERS, 0x20);
            request.Data.AddRange(new ushort[] { 0x1234, 0xABCD });
            // A fresh packet parsed from the encoded stream must recover the register address and
            // both 16-bit values, so encoding and parsing of the multiple-register write agree on
            // field order.
            ModbusRTUPacket parsed = new ModbusRTUPacket(true);
            Assert.True(parsed.FromByteStream(request.ToByteStream(true), true));
            Assert.Equal(0x20, parsed.RegisterAddress);
            Assert.Equal(new ushort[] { 0x1234, 0xABCD }, parsed.Data);
        }

        [Fact]
        public void GenericAsciiDropsLineFeeds()
        {
            GenericASCIIPacket packet = new GenericASCIIPacket();
            // The line feed is stripped from Message on parse but written back by ToByteStream, so
            // the stream round-trips while the message text stays bare.
            packet.FromByteStream(Bytes("OK\n"), false);
            Assert.Equal("OK", packet.Message);
            Assert.Equal(Bytes("OK\n"), packet.ToByteStream(false));
        }
    }

    public class ComPortHandlerTests : System.IDisposable
    {
        /// <summary>
        /// Unit address the responder answers to; 0x15 is 21, written as 15 in the ASCII frames
        /// below.
        /// </summary>
        const byte Board = 0x15;
        readonly PtyPair m_pty = new PtyPair();
        readonly ComPortHandler m_handler = new ComPortHandler();
        /// <summary>
        /// Modbus ASCII framing: frames start with 0x3A, a colon, and end with 0x0D 0x0A, CR LF.
        /// </summary>
        readonly Protocol m_protocol = new Protocol(ProtocolType.MODBUS_ASCII, "Modbus ASCII", 0x3A, 0x0D, 0x0A);
        ModbusResponder.ModbusResponder m_responder;

        public ComPortHandlerTests()
        {
            m_handler.PortName = m_pty.PortA;
            m_handler.Start();
            m_handler.PortReadTimeout = 1000;
        }

        /// <summary>
        /// Registers 20 and 21 and coils 0 and 1 are the only values set here, and the exception
        /// tests read outside them. Tests that script the far end themselves skip this and open
        /// PortB directly.
        /// </summary>
        void StartResponder()
        {
            m_responder = new ModbusResponder.ModbusResponder(m_pty.PortB);
            m_responder.SetRegister(Board, 20, 0x4233);
            m_responder.SetRegister(Board, 21, 0x4131);
            m_responder.SetCoil(Board, 0, false);
            m_responder.SetCoil(Board, 1, true);
            m_responder.Start();
        }

        public void Dispose()
        {
            m_handler.Stop();
            // The responder exists only in tests that called StartResponder.
            if (m_responder != null)
                m_responder.Stop();
            m_pty.Dispose();
        }

        [Fact]
        public void RegistersAreReadAndWritten()
        {
            StartResponder();
            List<ushort> values = new List<ushort>();
            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.ReadModusAsciiRegister(m_protocol, Board, 20, 2, ref values));
            Assert.Equal(new ushort[] { 0x4233, 0x4131 }, values);

            // A write is also reported as ReadSuccess. Writing one register changes only register
            // 20, so the next read still sees 0x4131 in register 21.
            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.WriteModusAsciiRegister(m_protocol, Board, 20, 1, new List<ushort> { 0x0102 }));
            values = new List<ushort>();
            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.ReadModusAsciiRegister(m_protocol, Board, 20, 2, ref values));
            Assert.Equal(new ushort[] { 0x0102, 0x4131 }, values);

            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.WriteModusAsciiRegister(m_protocol, Board, 20, 2, new List<ushort> { 7, 8 }));
            values = new List<ushort>();
            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.ReadModusAsciiRegister(m_protocol, Board, 20, 2, ref values));
            Assert.Equal(new ushort[] { 7, 8 }, values);
        }

        [Fact]
        public void CoilsAreReadAndWritten()
        {
            StartResponder();
            List<byte> bits = new List<byte>();
            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.ReadModusAsciiCoil(m_protocol, Board, 0, 2, ref bits));
            // Coil states come back packed one bit per coil with coil 0 in bit 0: off, on gives
            // binary 10 = 0x02.
            Assert.Equal(new byte[] { 0x02 }, bits);

            // 0xFF switches coil 0 on, so the packed byte becomes binary 11 = 0x03.
            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.WriteModusAsciiCoil(m_protocol, Board, 0, 1, new List<byte> { 0xFF }));
            bits = new List<byte>();
            Assert.Equal(ComPort.Result.ReadSuccess, m_handler.ReadModusAsciiCoil(m_protocol, Board, 0, 2, ref bits));
            Assert.Equal(new byte[] { 0x03 }, bits);
        }

        [Fact]
        public void PacketTextGetsLrcAndReplyText()
        {
            StartResponder();
            string response = null;
            // The request text carries no LRC. The reply reads unit 0x15, function 03, 02 data
            // bytes, value 0x4233 and LRC 0x71, since 15+03+02+42+33 = 0x8F and 0x100-0x8F = 0x71;
            // it comes back without its CR LF.
            m_handler.SendModbusPacketText(":150300140001", ref response);
            Assert.Equal(":150302423371", response);
        }

        [Fact]
        public void ExceptionReplyGivesUnknownErrorAndCode()
        {
            StartResponder();
            List<ushort> values = new List<ushort>();
            // Register 99 was never set, so the responder sends exception code 2, the Modbus
            // illegal data address, and the handler reports UnknownError with that code as the
            // only value.
            Assert.Equal(ComPort.Result.UnknownError, m_handler.ReadModusAsciiRegister(m_protocol, Board, 99, 1, ref values));
            Assert.Equal(new ushort[] { 2 }, values);
        }

        [Fact]
        public void CoilExceptionReplyGivesUnknownErrorAndCode()
        {
            StartResponder();
            List<byte> bits = new List<byte>();
            // The same for coils: coil 9 was never set, and exception code 2 lands in the byte
            // list.
            Assert.Equal(ComPort.Result.UnknownError, m_handler.ReadModusAsciiCoil(m_protocol, Board, 9, 1, ref bits));
            Assert.Equal(new byte[] { 2 }, bits);
        }

        [Fact]
        public void WriteEchoWithBadLrcIsInvalidResponse()
        {
            using (SerialPort device = new SerialPort(m_pty.PortB, 9600))
            {
                device.Open();
                Thread peer = new Thread(() =>
                {
                    // ReadLine stops at the line feed and keeps the CR, so the last three
                    // characters cut below are the two LRC digits and that CR.
                    string request = device.ReadLine();
                    // echo the request with its LRC changed
                    device.Write(request.Substring(0, request.Length - 3) + "00\r\n");
                });
                peer.Start();
                // A register write is answered by an echo of the request, so the changed LRC is
                // the only fault, and that alone yields InvalidResponse.
                Assert.Equal(ComPort.Result.InvalidResponse, m_handler.WriteModusAsciiRegister(m_protocol, 1, 0x10, 1, new List<ushort> { 0x1234 }));
                peer.Join();
            }
        }

        [Fact]
        public void ReadReplyCutInItsDataIsInvalidResponse()
        {
            using (SerialPort device = new SerialPort(m_pty.PortB, 9600))
            {
                device.Open();
                Thread peer = new Thread(() =>
                {
                    device.ReadLine();
                    // the right byte count, but the register value is cut short
                    device.Write(":15030242\r\n");
                });
                peer.Start();
                List<ushort> values = new List<ushort>();
                // The reply declares 02 data bytes but holds only 0x42 and no LRC.
                Assert.Equal(ComPort.Result.InvalidResponse, m_handler.ReadModusAsciiRegister(m_protocol, Board, 20, 1, ref values));
                peer.Join();
            }
        }

        [Fact]
        public void RetryReadTakesTheNewReplyAfterACutOne()
        {
            // The peer's 500 ms pause outlasts this 200 ms timeout, so the first attempt times out
            // on the ':1503' fragment and a retry must read the later whole reply without those
            // stale bytes spoiling it.
            m_handler.PortReadTimeout = 200;
            m_handler.RetryCount = 3;
            using (SerialPort device = new SerialPort(m_pty.PortB, 9600))
            {
                device.Open();
                Thread peer = new Thread(() =>
                {
                    device.ReadLine();
                    // a reply cut off after a few bytes, then after the timeout a whole one
                    device.Write(":1503");
                    Thread.Sleep(500);
                    device.Write(":150302423371\r\n");
                });
                peer.Start();
                List<ushort> values = new List<ushort>();
                Assert.Equal(ComPort.Result.ReadSuccess, m_handler.ReadModusAsciiRegister(m_protocol, Board, 20, 1, ref values));
                Assert.Equal(new ushort[] { 0x4233 }, values);
                peer.Join();
            }
        }

        [Fact]
        public void SilentDeviceGivesReadFailed()
        {
            m_handler.PortReadTimeout = 200;
            List<ushort> values = new List<ushort>();
            // Nothing answers on PortB, so the read times out after 200 ms and gives ReadFailed.
            Assert.Equal(ComPort.Result.ReadFailed, m_handler.ReadModusAsciiRegister(m_protocol, Board, 20, 1, ref values));
        }

        [Fact]
        public void UnopenedPortStopsEveryRequest()
        {
            // The suffixed name matches no device, so Start cannot open the port and the request
            // stops at PortOpenFailed.
            ComPortHandler handler = new ComPortHandler { PortName = m_pty.PortA + "_missing" };
            handler.Start();
            List<ushort> values = new List<ushort>();
            Assert.Equal(ComPort.Result.PortOpenFailed, handler.ReadModusAsciiRegister(m_protocol, Board, 20, 1, ref values));
        }
    }
}
