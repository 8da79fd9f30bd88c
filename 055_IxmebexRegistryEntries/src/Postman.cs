using System.Collections.Concurrent;

namespace Ixmebex.Helper
{
    /// <summary>
    /// Carries status messages from any part of the program to the main window, which pops one at a time
    /// for its status bar.
    /// </summary>
    public class Postman
    {
        private static readonly Postman s_postman = new Postman();
        private readonly ConcurrentQueue<string> m_messages = new ConcurrentQueue<string>();

        public static Postman GetPostman()
        {
            return s_postman;
        }

        public void SendMsg(string msg)
        {
            m_messages.Enqueue(msg);
        }

        /// <summary>
        /// The oldest message not yet shown, or null when there is none.
        /// </summary>
        public string PopMsg()
        {
            string msg;
            return m_messages.TryDequeue(out msg) ? msg : null;
        }
    }
}
