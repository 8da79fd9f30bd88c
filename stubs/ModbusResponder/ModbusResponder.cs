// Stand-in for the analyser's chassis boards (PIC boards) on the serial link: answers Modbus ASCII
// requests (functions 01, 03, 05, 06, 16) from a register and coil table it is given, one table
// per board address. Used with a socat pty pair in place of the device in runs and tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace ModbusResponder
{
    public class ModbusResponder
    {
        readonly Dictionary<int, ushort> m_registers = new Dictionary<int, ushort>();
        readonly Dictionary<int, bool> m_coils = new Dictionary<int, bool>();
        readonly object m_lock = new object();
        readonly string m_portName;
        readonly int m_baudRate;
        SerialPort m_port;
        Thread m_thread;
        volatile bool m_running;

        /// <summary>Every request line received, without ':' and CR LF.</summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>A single-register write to this address starts the board's firmware loader:
        /// no Modbus echo, the loader answers 'N' and then takes Intel HEX lines sent with ';' in
        /// place of ':' and CR LF, answering 'N' (next line), 'S' (end record, done) or 'E' (bad
        /// line checksum).</summary>
        public int UpgradeRegister { get; set; } = -1;

        /// <summary>Hex lines taken by the firmware loader, as sent.</summary>
        public List<string> HexLines { get; } = new List<string>();

        bool m_loaderActive;

        public ModbusResponder(string portName, int baudRate = 9600)
        {
            m_portName = portName;
            m_baudRate = baudRate;
        }

        static int Key(byte board, ushort address) { return (board << 16) | address; }

        public void SetRegister(byte board, ushort address, ushort value)
        {
            lock (m_lock) m_registers[Key(board, address)] = value;
        }

        public void SetCoil(byte board, ushort address, bool value)
        {
            lock (m_lock) m_coils[Key(board, address)] = value;
        }

        /// <summary>
        /// Table lines: "reg|coil board address value" (numbers decimal or 0x hex); '#' starts a comment.
        /// </summary>
        public void LoadTable(string path)
        {
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Split('#')[0].Trim();
                if (line.Length == 0)
                    continue;
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                byte board = (byte)ParseNumber(parts[1]);
                ushort address = (ushort)ParseNumber(parts[2]);
                int value = ParseNumber(parts[3]);
                if (parts[0] == "coil")
                    SetCoil(board, address, value != 0);
                else
                    SetRegister(board, address, (ushort)value);
            }
        }

        static int ParseNumber(string text)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return int.Parse(text.Substring(2), NumberStyles.HexNumber);
            return int.Parse(text, CultureInfo.InvariantCulture);
        }

        public void Start()
        {
            m_port = new SerialPort(m_portName, m_baudRate);
            m_port.ReadTimeout = 200;
            m_port.Open();
            m_running = true;
            m_thread = new Thread(Run) { IsBackground = true };
            m_thread.Start();
        }

        public void Stop()
        {
            m_running = false;
            if (m_thread != null)
                m_thread.Join(2000);
            if (m_port != null)
                m_port.Close();
        }

        void Run()
        {
            StringBuilder frame = null;
            while (m_running)
            {
                int b;
                try
                {
                    b = m_port.ReadByte();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    if (!m_running)
                        break;
                    continue;
                }
                if (b == ':' || (b == ';' && m_loaderActive))
                {
                    frame = new StringBuilder();
                    frame.Append((char)b);
                }
                else if (b == '\n' && frame != null)
                {
                    string text = frame.ToString().TrimEnd('\r');
                    frame = null;
                    byte[] reply = text[0] == ';' ? new[] { AnswerHexLine(text) } : Answer(text.Substring(1));
                    if (reply != null)
                        m_port.Write(reply, 0, reply.Length);
                }
                else if (frame != null)
                {
                    frame.Append((char)b);
                }
            }
        }

        /// <summary>
        /// Builds the framed reply to one request (hex text between ':' and CR LF), or null when the
        /// request is not answered (bad LRC or malformed frame, as a device stays silent then).
        /// </summary>
        public byte[] Answer(string hexText)
        {
            lock (m_lock)
            {
                Requests.Add(hexText);
                byte[] request;
                try
                {
                    request = FromHex(hexText);
                }
                catch (FormatException)
                {
                    return null;
                }
                if (request.Length < 3 || Lrc(request, request.Length - 1) != request[request.Length - 1])
                    return null;

                byte board = request[0];
                byte function = request[1];
                ushort address = request.Length >= 4 ? Word(request, 2) : (ushort)0;
                List<byte> reply = new List<byte> { board, function };
                switch (function)
                {
                    case 0x03:
                    {
                        // A count of 0 gives a reply with no data here, whereas the Modbus
                        // standard answers a count of 0 with exception 03.
                        int count = Word(request, 4);
                        List<byte> data = new List<byte>();
                        for (int i = 0; i < count; i++)
                        {
                            ushort value;
                            if (!m_registers.TryGetValue(Key(board, (ushort)(address + i)), out value))
                                return Exception(board, function, 0x02);
                            data.Add((byte)(value >> 8));
                            data.Add((byte)value);
                        }
                        reply.Add((byte)data.Count);
                        reply.AddRange(data);
                        break;
                    }
                    case 0x06:
                    {
                        if (!m_registers.ContainsKey(Key(board, address)))
                            return Exception(board, function, 0x02);
                        m_registers[Key(board, address)] = Word(request, 4);
                        reply.AddRange(SubArray(request, 2, 4));
                        break;
                    }
                    case 0x10:
                    {
                        int count = Word(request, 4);
                        for (int i = 0; i < count; i++)
                        {
                            if (!m_registers.ContainsKey(Key(board, (ushort)(address + i))))
                                return Exception(board, function, 0x02);
                        }
                        for (int i = 0; i < count; i++)
                            m_registers[Key(board, (ushort)(address + i))] = Word(request, 7 + 2 * i);
                        reply.AddRange(SubArray(request, 2, 4));
                        break;
                    }
                    case 0x01:
                    {
                        // The link sends the coil count as one byte; a standard request has two.
                        int count = request.Length == 6 ? request[4] : Word(request, 4);
                        byte[] bits = new byte[(count + 7) / 8];
                        for (int i = 0; i < count; i++)
                        {
                            bool value;
                            if (!m_coils.TryGetValue(Key(board, (ushort)(address + i)), out value))
                                return Exception(board, function, 0x02);
                            if (value)
                                bits[i / 8] |= (byte)(1 << (i % 8));
                        }
                        reply.Add((byte)bits.Length);
                        reply.AddRange(bits);
                        break;
                    }
                    case 0x05:
                    {
                        if (!m_coils.ContainsKey(Key(board, address)))
                            return Exception(board, function, 0x02);
                        // Any value other than 0xFF00 switches the coil off here, whereas the
                        // Modbus standard accepts only 0xFF00 and 0x0000 and answers any other
                        // value with exception 03.
                        m_coils[Key(board, address)] = Word(request, 4) == 0xFF00;
                        reply.AddRange(SubArray(request, 2, 4));
                        break;
                    }
                    default:
                        return Exception(board, function, 0x01);
                }
                if (function == 0x06 && address == UpgradeRegister)
                {
                    m_loaderActive = true;
                    return new[] { (byte)'N' };
                }
                return Frame(reply);
            }
        }

        /// <summary>
        /// Firmware loader: checks one Intel HEX record (';' start) and answers 'N', 'S' or 'E'.
        /// </summary>
        public byte AnswerHexLine(string line)
        {
            lock (m_lock)
            {
                HexLines.Add(line);
                byte[] record;
                try
                {
                    record = FromHex(line.Substring(1));
                }
                catch (FormatException)
                {
                    return (byte)'E';
                }
                int sum = 0;
                foreach (byte b in record)
                    sum += b;
                if (record.Length < 5 || (sum & 0xFF) != 0 || record.Length != record[0] + 5)
                    return (byte)'E';
                if (record[3] == 0x01)
                {
                    m_loaderActive = false;
                    return (byte)'S';
                }
                return (byte)'N';
            }
        }

        static byte[] Exception(byte board, byte function, byte code)
        {
            return Frame(new List<byte> { board, (byte)(function | 0x80), code });
        }

        static ushort Word(byte[] bytes, int index)
        {
            return (ushort)((bytes[index] << 8) | bytes[index + 1]);
        }

        static byte[] SubArray(byte[] bytes, int index, int count)
        {
            byte[] result = new byte[count];
            Array.Copy(bytes, index, result, 0, count);
            return result;
        }

        public static byte Lrc(byte[] bytes, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
                sum += bytes[i];
            return (byte)(-sum);
        }

        static byte[] FromHex(string text)
        {
            if (text.Length % 2 != 0)
                throw new FormatException();
            byte[] bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(text.Substring(2 * i, 2), 16);
            return bytes;
        }

        public static byte[] Frame(List<byte> body)
        {
            byte[] bytes = body.ToArray();
            StringBuilder text = new StringBuilder(":");
            foreach (byte b in bytes)
                text.Append(b.ToString("X2"));
            text.Append(Lrc(bytes, bytes.Length).ToString("X2"));
            text.Append("\r\n");
            return Encoding.ASCII.GetBytes(text.ToString());
        }

        /// <summary>
        /// ModbusResponder.exe PORT TABLEFILE [BAUD [UPGRADEREGISTER]]: answers on PORT until stdin
        /// closes or Enter; a write to UPGRADEREGISTER starts the firmware loader.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: ModbusResponder.exe PORT TABLEFILE [BAUD [UPGRADEREGISTER]]");
                return 1;
            }
            ModbusResponder responder = new ModbusResponder(args[0], args.Length > 2 ? int.Parse(args[2]) : 9600);
            responder.LoadTable(args[1]);
            if (args.Length > 3)
                responder.UpgradeRegister = ParseNumber(args[3]);
            responder.Start();
            Console.WriteLine("Modbus ASCII responder on " + args[0]);
            if (Console.In.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            responder.Stop();
            return 0;
        }
    }
}
