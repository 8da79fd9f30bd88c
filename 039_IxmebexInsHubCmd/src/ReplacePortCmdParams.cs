/*
 * Turns one port's parameters into the comma-separated field list that ReplacePort_Command places
 * after "RPPT:".
 */
namespace Ixmebex.InsHubCmd
{
    public class ReplacePortCmdParams
    {
        private readonly IPortParams m_portParams;

        public ReplacePortCmdParams(IPortParams portParams)
        {
            m_portParams = portParams;
        }

        /// <summary>
        /// Example: a serial port with id 2, baud "9600", port "COM1" and format "F1" gives
        /// "ID2,BD9600,PTCOM1,FMF1,TPSerial".
        /// </summary>
        public string GetParams()
        {
            // A null parameter object given to the constructor causes a NullReferenceException
            // here, because the constructor does not check its argument.
            var msg = $"ID{m_portParams.Id},";

            var serialParams = m_portParams as ISerialParams;
            var netParams = m_portParams as INetParams;
            var udpParams = m_portParams as IUdpParams;

            // The checks run in the order serial, network, UDP, and the first match wins. An
            // object that implements none of the three gets only the ID, FM and TP fields.
            if (serialParams != null)
            {
                msg += "BD" + serialParams.Baud + ",PT" + serialParams.PortId + ",";
            }
            else if (netParams != null)
            {
                msg += "IP" + netParams.Address + ",SK" + netParams.Socket + ",";
            }
            else if (udpParams != null)
            {
                msg += "IP" + udpParams.Address + ",UI" + udpParams.ReceivePort + ",UO" + udpParams.SendPort + ",";
            }
            msg += "FM" + m_portParams.Format + ",TP" + m_portParams.Type;
            return msg;
        }
    }
}
