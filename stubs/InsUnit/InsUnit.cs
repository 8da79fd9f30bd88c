// Stand-in for the INS unit (the device behind the hub's SPRINT port). It is not the unit's
// firmware: a plain TCP server on loopback that the hub's SPRINT port (NetClient, format A5)
// connects to. Each A5 frame it receives is read as CLI text; every command line is answered
// with the reply lines that the replies file holds for it (else "ok"), in an A5 frame with the
// same tag. The telegrams listed in the telegrams file are sent to every client, over and over.
//
// Usage: InsUnit.exe --port <tcp port> | --device <pty path>
//                    [--replies <file>] [--telegrams <file>] [--period <ms>]
// With --device it reads and writes a serial device path instead (e.g. one end of a socat pty
// pair, the hub's or the UI's serial SPRINT port on the other end).
// Replies file:   "> command" starts an entry, the lines after it are its reply lines.
// Telegrams file: one per line, "<tag as 4 hex digits> <payload as hex bytes>" or
//                 "<tag> "text"" (text may hold \r and \n). '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace InsUnit
{
    public static class Program
    {
        private static readonly Dictionary<string, List<string>> s_replies =
            new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<byte[]> s_telegrams = new List<byte[]>();
        private static readonly List<Stream> s_clients = new List<Stream>();
        private static int s_period = 100;

        public static int Main(string[] args)
        {
            int port = 0;
            string device = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--device": device = args[i + 1]; break;
                    case "--replies": LoadReplies(args[i + 1]); break;
                    case "--telegrams": LoadTelegrams(args[i + 1]); break;
                    case "--period": s_period = int.Parse(args[i + 1]); break;
                }
            }
            if (port == 0 && device == null)
            {
                Console.Error.WriteLine("usage: InsUnit --port <tcp port> | --device <path> [--replies <file>] [--telegrams <file>] [--period <ms>]");
                return 1;
            }
            if (device != null)
            {
                new Thread(SendTelegrams) { IsBackground = true }.Start();
                Console.WriteLine("InsUnit on " + device);
                Serve(new FileStream(device, FileMode.Open, FileAccess.ReadWrite));
                return 0;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("InsUnit listening on 127.0.0.1:" + port);
            new Thread(SendTelegrams) { IsBackground = true }.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => { using (client) Serve(client.GetStream()); }) { IsBackground = true }.Start();
            }
        }

        private static void LoadReplies(string file)
        {
            List<string> current = null;
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.StartsWith("#"))
                    continue;
                if (line.StartsWith(">"))
                {
                    current = new List<string>();
                    s_replies[line.Substring(1).Trim()] = current;
                }
                else if (current != null && line.Length > 0)
                {
                    current.Add(line);
                }
            }
        }

        private static void LoadTelegrams(string file)
        {
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                int space = line.IndexOf(' ');
                ushort tag = ushort.Parse(space < 0 ? line : line.Substring(0, space), NumberStyles.HexNumber);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                byte[] payload;
                if (rest.StartsWith("\""))
                    payload = Encoding.ASCII.GetBytes(rest.Trim('"').Replace("\\r", "\r").Replace("\\n", "\n"));
                else
                {
                    string hex = rest.Replace(" ", "");
                    payload = Enumerable.Range(0, hex.Length / 2)
                        .Select(i => byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
                }
                s_telegrams.Add(Frame(tag, payload));
            }
        }

        /// <summary>
        /// A5 frame: A5, tag high, tag low, length low, length high (whole frame), six timestamp
        /// bytes (zero), payload, XOR of all bytes before it, 5A.
        /// </summary>
        public static byte[] Frame(ushort tag, byte[] payload)
        {
            int len = payload.Length + 13;
            var f = new List<byte> { 0xA5, (byte)(tag >> 8), (byte)tag, (byte)len, (byte)(len >> 8) };
            f.AddRange(new byte[6]);
            f.AddRange(payload);
            f.Add(f.Aggregate((byte)0, (x, b) => (byte)(x ^ b)));
            f.Add(0x5A);
            return f.ToArray();
        }

        private static void Serve(Stream stream)
        {
            lock (s_clients) s_clients.Add(stream);
            Console.WriteLine("client connected");
            var buffer = new List<byte>();
            var chunk = new byte[4096];
            try
            {
                int n;
                while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(n));
                    while (TryTakeFrame(buffer, out ushort tag, out byte[] payload))
                        Answer(stream, tag, payload);
                }
            }
            catch (IOException) { }
            finally
            {
                lock (s_clients) s_clients.Remove(stream);
                stream.Close();
            }
        }

        private static bool TryTakeFrame(List<byte> buffer, out ushort tag, out byte[] payload)
        {
            tag = 0;
            payload = null;
            while (true)
            {
                while (buffer.Count > 0 && buffer[0] != 0xA5)
                    buffer.RemoveAt(0);
                if (buffer.Count < 5)
                    return false;
                int len = buffer[3] | (buffer[4] << 8);
                if (len >= 13 && buffer.Count < len)
                    return false;
                if (len < 13 || buffer[len - 1] != 0x5A)
                {
                    buffer.RemoveAt(0);
                    continue;
                }
                tag = (ushort)((buffer[1] << 8) | buffer[2]);
                payload = buffer.GetRange(11, len - 13).ToArray();
                buffer.RemoveRange(0, len);
                return true;
            }
        }

        /// <summary>
        /// Control bytes (escape, the command-mode prefix) are dropped; each remaining text line
        /// is a command.
        /// </summary>
        private static void Answer(Stream stream, ushort tag, byte[] payload)
        {
            string text = new string(payload.Select(b => (char)b).Where(c => c >= ' ' || c == '\r' || c == '\n').ToArray());
            foreach (string cmd in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string key = cmd.Trim();
                if (key.Length == 0)
                    continue;
                Console.WriteLine("cmd: " + key);
                List<string> lines = s_replies.TryGetValue(key, out var r) ? r : new List<string> { "ok" };
                byte[] reply = Frame(tag, Encoding.ASCII.GetBytes(string.Join("\r\n", lines) + "\r\n"));
                lock (stream)
                {
                    stream.Write(reply, 0, reply.Length);
                    stream.Flush();
                }
            }
        }

        private static void SendTelegrams()
        {
            while (true)
            {
                Thread.Sleep(s_period);
                if (s_telegrams.Count == 0)
                    continue;
                Stream[] clients;
                lock (s_clients) clients = s_clients.ToArray();
                foreach (Stream stream in clients)
                {
                    try
                    {
                        lock (stream)
                        {
                            s_telegrams.ForEach(t => stream.Write(t, 0, t.Length));
                            stream.Flush();
                        }
                    }
                    catch (IOException) { }
                }
            }
        }
    }
}
