/*
 * Wraps one System.IO.Ports.SerialPort behind Open, Read, Write and Close calls that return Result
 * codes instead of throwing. Open must run first: it creates and opens the port, then applies the
 * read timeout, an 800 ms write timeout and no handshaking. Read and Write catch every exception,
 * so a missing, closed or timed-out port shows up only as ReadFailed or WriteFailed.
 */
using System;
using System.IO.Ports;

namespace ComCommunication
{
    #region Serial Port Related
    //-------------------------------------------------------------
    public class ComPort
    {
        #region mberial port
        private SerialPort m_serialPort = null;
        #endregion mberial port
        

        /// <summary>
        /// Read timeout in milliseconds; the setter also pushes a new value to a port that already
        /// exists, and Open applies the current value to each new port.
        /// </summary>
        private int portReadTimeout = 800;
        public int PortReadTimeout
        {
            get { return portReadTimeout; }
            set { portReadTimeout = value; if (m_serialPort != null) m_serialPort.ReadTimeout = PortReadTimeout; }
        }

        #region Enum
        /// <summary>
        /// Status codes returned by Open, Read and Write in place of exceptions.
        /// </summary>
        public enum Result
        {
            PortOpenFailed,
            PortOpenSuccess,
            ReadFailed,
            WriteFailed,
            ReadSuccess,
            WriteSuccess,
            InvalidResponse,
            UnknownError,
        };

        #endregion Enums

        #region Public Interface
        public ComPort()
        {
        }

        /// <summary>
        /// Any exception from creating or opening the port, such as an unknown name or a port
        /// already in use, is reported as PortOpenFailed.
        /// </summary>
        public Result Open(string strPortName, int nBaudRate)
        {
            try
            {
                //- open the requested com port
                m_serialPort = new SerialPort(strPortName, nBaudRate);
                if (m_serialPort == null)
                {
                    return Result.PortOpenFailed;
                }

                m_serialPort.Open();

                //- check if port was opened successfully
                if (m_serialPort.IsOpen == false)
                {
                    return Result.PortOpenFailed;
                }
                
                m_serialPort.ReadTimeout = PortReadTimeout;
                m_serialPort.WriteTimeout = 800;

                //- send no response requested
                m_serialPort.Handshake = Handshake.None;
            }
            catch (Exception)
            {
                return Result.PortOpenFailed;
            }

            return Result.PortOpenSuccess;
        }

        /// <summary>
        /// Exceptions from closing or disposing are swallowed; the field keeps the disposed object,
        /// so later Read or Write calls land in their catch blocks and report failure.
        /// </summary>
        public void Close()
        {
            if (m_serialPort != null)
            {
                try
                {
                    m_serialPort.Close();
                    m_serialPort.Dispose();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reports success only once nByteCount bytes have arrived; a timeout before that
        /// reports ReadFailed.
        /// </summary>
        public Result Read(byte[] arrDataBytes, int nByteCount)
        {
            try
            {
                // SerialPort.Read may return fewer bytes than asked, so the loop reads into the
                // next free slot, e.g. 10 requested arrive as 4 then 6. A timeout throws and
                // leaves earlier bytes in the buffer; a count of 0 succeeds at once.
                int nTotalRead = 0;
                while (nTotalRead < nByteCount)
                {
                    nTotalRead += m_serialPort.Read(arrDataBytes, nTotalRead, nByteCount - nTotalRead);
                }
            }
            catch
            {
                return Result.ReadFailed;
            }

            return Result.ReadSuccess;
        }
        public Result Write(byte[] arrDataBytes, int nByteCount)
        {
            try
            {
                m_serialPort.Write(arrDataBytes, 0, nByteCount);
            }
            catch
            {
                return Result.WriteFailed;
            }

            return Result.WriteSuccess;
        }
        #endregion Public Interface
    }
    //-------------------------------------------------------------
    #endregion Serial Port Related
}
