/*
 * Connection adapter over a Serialport. Open applies baud rate, data bits, parity and port name
 * from ISerialConfig, then feeds the port's received data and status changes into the Connection
 * base through DataReceived and ConnectionUpdate. Writes and breaks go to the port, and writes are
 * sent only while the status is Connected. Exceptions are caught and stored as text instead of
 * being thrown.
 */
using Ixmebex.HubHelper;
using System;
using System.IO.Ports;
using System.Linq;

namespace Ixmebex.HubComms
{
    public class SerialStream : Connection
    {
        protected Serialport m_port;
        protected ISerialConfig m_portConfig;
        private readonly Parity[] m_parityList = { Parity.None, Parity.Mark, Parity.Even, Parity.Odd, Parity.Space };
        public SerialStream(ISerialConfig sp) : base(sp, null, null)
        {
            m_port = new Serialport();
            m_portConfig = sp;
        }

        public override string GetLastError()
        {
            // This class's own error takes priority. The port's error is read, which clears it on
            // the port, only when the own error is empty. Either way the own error is cleared.
            string sErr = (string.IsNullOrEmpty( m_sLastError ) && null != m_port) ? m_port.GetLastError() : m_sLastError;
            m_sLastError = "";
            return sErr;
        }

        public override void Open()
        {
            try
            {
                // Without a configuration nothing is opened and no error is recorded.
                if (m_portConfig == null)
                    return;

                m_port.BaudRate = Convert.ToInt32(m_portConfig.GetBaudRate());
                m_port.DataBits = Convert.ToInt32(m_portConfig.GetDataBits());
                m_port.Parity = ConvertParityFromString(m_portConfig.GetParity());

                // Removing the handlers before adding them again stops repeated Open calls from
                // attaching them twice.
                m_port.UnSubscribeForReception(DataReceived);
                m_port.UnsubscribeToConnectionStatus(ConnectionUpdate);

                // The port name is changed only while the port is closed, so an open port with a
                // different name is closed first. An open port with the same name keeps running,
                // and Open just reports Connected again.
                if (m_port.PortName != m_portConfig.GetPortId() && m_port.IsOpen )
                {
                    m_port.Close();
                    m_port.PortName = m_portConfig.GetPortId();
                }
                else
                if( m_port.IsOpen == false)
                { 
                    m_port.PortName = m_portConfig.GetPortId();
                }

                m_port.SubscribeToConnectionStatus(ConnectionUpdate);
                m_port.SubscribeForReception(DataReceived);
                m_port.Open();
            }
            catch (Exception err)
            {
                SetError( err.ToString());
            }
        } 

        public override void Close()
        {
            try
            {
                if( m_port != null )
                {
                    // Reception is detached before closing so no data arrives during teardown. The
                    // status handler is detached only after Close, so the NeverConnected raised by
                    // the port's Close still reaches ConnectionUpdate.
                    m_port.UnSubscribeForReception(DataReceived);
                    m_port.Close();
                    m_port.UnsubscribeToConnectionStatus(ConnectionUpdate);
                }
                base.Close();
            }
            catch (Exception err)
            {
                SetError( err.ToString());
            }
        }

        public override void Write(ref byte[] data)
        {
            if (m_connected != ConnectionStatus.Connected)
                return;
            base.Write(ref data);
            m_port.WriteAsync(data);
        }

        public override void GetCounters(out int receivedBytes, out int sentBytes)
        {
            // These are the port's one-second rates, not totals.
            m_port.GetCounters(out receivedBytes, out sentBytes);
        }

        public override void SendBreak(int nDuration)
        {
            if (null == m_port || false == m_port.IsOpen)
                return;
            // Serialport uses this duration only when it is positive.
            m_port.m_nBreakDuration = nDuration;
            m_port.SendBreak();
        }

        /// <summary>
        /// Matches the enum name exactly, such as "Even". An unknown string yields Parity.None, the
        /// enum's default value.
        /// </summary>
        private Parity ConvertParityFromString(string p)
        {
            return m_parityList.FirstOrDefault(sp => p == sp.ToString());
        }
    }
}
