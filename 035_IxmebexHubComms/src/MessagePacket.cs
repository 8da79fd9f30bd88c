/*
 * Builds one message at a time from raw received bytes. A message is either a text line ending at
 * the first newline, or a text header ending at '|' followed by a binary block whose length comes
 * from the header's "DC" parameter. AddToBuffer appends the bytes and calls CheckForBinary to spot
 * such a header. It then waits either for the announced byte count or for a newline. Bytes past
 * the finished message stay buffered for the next call. Reset clears the text, the binary part and
 * the completeness flag, but keeps the accumulated bytes and any binary read in progress.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Ixmebex.HubComms;

namespace Ixmebex.HubComms
{
    public class MessagePacket
    {
        /// <summary>
        /// Finishes at most one message per call. Returns the completeness flag, which stays true
        /// from an earlier message until Reset is called.
        /// </summary>
        public bool AddToBuffer(byte[] bData)
        {
            m_bAccumulatingBuffer.AddRange( bData );

            CheckForBinary();
            if ( m_bReadingBinary )
            {
                // Waits for the whole binary block. For example, with DC100 and 60 bytes buffered,
                // nothing is consumed and the flag is returned unchanged.
                if ( m_bAccumulatingBuffer.Count < m_nNumberOfBytesToCollect)
                    return m_bIsComplete;

                m_bIsComplete = true;
                m_bBinaryPart = m_bAccumulatingBuffer.GetRange( 0, m_nNumberOfBytesToCollect ).ToArray();
                m_bAccumulatingBuffer.RemoveRange( 0, m_nNumberOfBytesToCollect );

                m_bReadingBinary = false;
            }
            else
            {
                // In text mode only the bytes up to and including the first newline are taken.
                // Anything after them stays in the buffer.
                int nPos = Array.IndexOf(m_bAccumulatingBuffer.ToArray(), (byte)'\n', 0);
                if( -1 == nPos )
                    return m_bIsComplete;
                m_bIsComplete = true;
                m_sbTextBuffer.Append(Encoding.Default.GetString(m_bAccumulatingBuffer.ToArray(), 0, nPos + 1));
                m_bAccumulatingBuffer.RemoveRange(0, nPos + 1);
                // The timestamp marks when the line was taken, not when its first byte arrived.
                m_sTimeStamp = GenericWriter.GetNow().ToString("yyyy'/'MM'/'dd HH:mm:ss.ff ");
            }
            return m_bIsComplete;
        }

        public string GetText() { return m_sbTextBuffer.ToString(); }
        public bool HasBinary() { return null != m_bBinaryPart; }
        public byte[] GetBinary() { return m_bBinaryPart; }


        public void Reset()
        {
            // The accumulating buffer is deliberately left intact, so bytes already received for
            // the next message survive a Reset.
            m_sbTextBuffer.Clear();
            m_bBinaryPart = null;
            m_bIsComplete = false;
        }

        public string GetTimestamp() { return m_sTimeStamp; }
        
        private void CheckForBinary()
        {
            // The check needs more than 23 bytes buffered, so a shorter header is handled as plain
            // text until more data arrives.
            if( m_bReadingBinary || m_bAccumulatingBuffer.Count <= 23 )
                return;

            string sCheck = Encoding.Default.GetString(m_bAccumulatingBuffer.ToArray(), 0, 23);

            if(false == sCheck.Contains("MDFT"))
                return;

            // The header ends at the first '|'. The text before it is parsed for the byte count,
            // and the '|' itself is kept in the text part.
            int nPos = m_bAccumulatingBuffer.IndexOf((byte)'|');
            if( -1 == nPos )
                return;

            sCheck = Encoding.Default.GetString(m_bAccumulatingBuffer.ToArray(), 0, nPos );
            m_nNumberOfBytesToCollect = GetByteCount(sCheck);
            // A missing, zero or unparsable count leaves the bytes to the newline path.
            if( m_nNumberOfBytesToCollect<=0 )
                return;

            m_bReadingBinary = true;

            m_sbTextBuffer.Append(Encoding.Default.GetString(m_bAccumulatingBuffer.ToArray(), 0, nPos + 1));
            m_sTimeStamp = GenericWriter.GetNow().ToString("yyyy'/'MM'/'dd HH:mm:ss.ff ");
            m_bAccumulatingBuffer.RemoveRange(0, nPos + 1);
        }

        private static int GetByteCount( string sMsg )
        {
            int nNumberOfBytesToCollect = 0;
            string sParamBlock = sMsg;
            // For example, the header "MDFT,DC512" splits into "MDFT" and "DC512", so the count is
            // 512.
            string sParam = GetParam( sParamBlock, ',', "DC");
            if (int.TryParse(sParam, out int nByteCount))
                nNumberOfBytesToCollect = nByteCount;
            return nNumberOfBytesToCollect;
        }

        /// <summary>
        /// Returns the text after sSeek in the first word that starts with it, or an empty string
        /// if no word matches.
        /// </summary>
        public static string GetParam(string sParams, char sSplit, string sSeek)
        {
            string [] saParams = sParams.Split(sSplit);
            string sTxd = "";
            foreach (var sWord in saParams)
                if( sWord.StartsWith( sSeek ) )
                {
                    sTxd = sWord.Substring(sSeek.Length);
                    break;
                }

            return sTxd;
        }

        /// <summary>
        /// Holds bytes received but not yet consumed by a finished message. They persist across
        /// Reset.
        /// </summary>
        private readonly System.Collections.Generic.List<byte> m_bAccumulatingBuffer = new System.Collections.Generic.List<byte>();
        private readonly StringBuilder m_sbTextBuffer = new StringBuilder();
        private string m_sTimeStamp = "";
        private bool m_bIsComplete;
        private byte[] m_bBinaryPart;
        private bool m_bReadingBinary;
        /// <summary>
        /// The binary length announced by the current header. It is only meaningful while
        /// m_bReadingBinary is true.
        /// </summary>
        private int m_nNumberOfBytesToCollect;
    }
}
