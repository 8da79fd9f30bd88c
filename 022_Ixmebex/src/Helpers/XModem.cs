/*
 * Sends a byte buffer to a remote receiver with the XModem protocol in 1024-byte packets, using a
 * caller-supplied Transmit delegate for output and bytes pushed in through ReceiveBytes for
 * replies. XmodemTransmit waits for the receiver's start byte, picks CRC or checksum mode from it,
 * and hands off to startTrans, which builds, sends and retries each packet and then sends EOT.
 * Incoming bytes pass between threads through a lock-protected queue and a manual-reset event that
 * stays set while the queue holds data, and ReadByte waits on that event with a timeout.
 * PacketSent reports the stage and percentage as the transfer proceeds.
 */
using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Stage reported in XModemStatusEventArgs: AwatingSync while waiting for the receiver's start
    /// byte, Transferring while packets go out, and Idle when XmodemTransmit ends.
    /// </summary>
    public enum XModemStatus
    {
        Idle = 0,
        AwatingSync = 1,
        Transferring = 2
    }
    public class XModemStatusEventArgs : EventArgs
    {
        public XModemStatus Status;
        /// <summary>
        /// Share of srcsz covered by acknowledged packets; because offset advances a whole packet
        /// at a time, the value can pass 100 on the last packet, e.g. 2048 of 1500 bytes gives
        /// about 136.5.
        /// </summary>
        public double PercentageComplete;
        /// <summary>
        /// 0 during the transfer; in the final Idle report after a failure it carries the negative
        /// result code of XmodemTransmit.
        /// </summary>
        public int Error;

        public XModemStatusEventArgs(XModemStatus eStatus, double dPercentageComplete, int nError)
        {
            Status = eStatus;
            PercentageComplete = dPercentageComplete;
            Error = nError;
        }
    }

    public class XModem
    {
        /// <summary>
        /// Called for every outgoing packet and every single control byte; length is the number of
        /// bytes to send from the start of data.
        /// </summary>
        public delegate bool Transmit(byte[] data, int length);
        private Transmit m_TransmitDelegate;
        /// <summary>
        /// Raised on the thread that runs the transfer at each stage change and after each
        /// acknowledged packet; every raise is guarded by a null check.
        /// </summary>
        public event EventHandler<XModemStatusEventArgs> PacketSent;


        /// <summary>
        /// ASCII control codes of the XModem protocol: STX opens a 1024-byte block, EOT ends the
        /// transfer, ACK and NAK accept or reject, CAN cancels, and CTRL-Z pads the last block.
        /// </summary>
        readonly Byte STX = 2;
        readonly Byte EOT = 4;
        readonly Byte ACK = 6;
        readonly Byte NAK = 21;
        readonly Byte CAN = 24;
        readonly Byte CTRLZ = 26;
        /// <summary>
        /// Maximum sends of one packet before startTrans gives up with -4; each attempt waits up to
        /// 1 s for a reply.
        /// </summary>
        readonly UInt16 MAXRETRANS = 25;
        readonly int bufsz = 1024;

        /// <summary>
        /// Received bytes waiting to be read, filled by ReceiveBytes and drained by ReadByte; every
        /// access locks this queue.
        /// </summary>
        Queue<byte> m_RxQueue = new Queue<byte>();
        /// <summary>
        /// Set while m_RxQueue holds data so ReadByte can block until a byte arrives; reset
        /// whenever the queue is emptied or cleared.
        /// </summary>
        ManualResetEvent m_RxQueueEvent = new ManualResetEvent(false);


        public XModem(Transmit TransmitDelegate)
        {
            m_TransmitDelegate = TransmitDelegate;
        }


        /// <summary>
        /// Returns the byte count sent, rounded up to whole packets, on success; -1 if the receiver
        /// cancelled with two CANs; -2 if no usable start byte came within nInitialWait_s seconds
        /// or an exception occurred; -4 or -5 from startTrans.
        /// </summary>
        public int XmodemTransmit(byte[] src, int srcsz, int nInitialWait_s)
        {
            int nRet = -2;
            try
            {
                if (PacketSent != null)
                {
                    XModemStatusEventArgs s = new XModemStatusEventArgs(XModemStatus.AwatingSync, 0, 0);
                    PacketSent(this, s);
                }

                // Drops stale received bytes so the first byte read is the receiver's reply to
                // this transfer.
                DiscardInBuffer();

                // wait for synchronisation
                int c = ReadByte(nInitialWait_s * 1000);
                // A 'C' selects CRC-16 mode and NAK selects the one-byte checksum mode; a lone
                // CAN, any other byte or a timeout (-1) leaves nRet at -2.
                if (c >= 0)
                {
                    if (c == 'C')
                    {
                        nRet = startTrans(src, srcsz, 1);
                    }
                    else if (c == NAK)
                    {
                        nRet = startTrans(src, srcsz, 0);
                    }
                    else if (c == CAN)
                    {
                        // Cancellation needs two CANs within 1 s of each other; it is acknowledged
                        // and the input discarded.
                        c = ReadByte(1000);
                        if (c == CAN)
                        {
                            writeByte(ACK);
                            DiscardInBuffer();
                            nRet = -1;
                        }
                    }
                }

                // Every path that returns normally sends three CANs and clears the input here,
                // whatever nRet holds.
                writeByte(CAN);
                writeByte(CAN);
                writeByte(CAN);
                DiscardInBuffer();
                return nRet;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                return nRet;
            }
            finally
            {
                // The final Idle report carries 100 percent on success, or 0 percent with nRet as
                // Error otherwise; it also runs after an exception.
                if (PacketSent != null)
                {
                    if (nRet >= 0)
                    {
                        XModemStatusEventArgs s = new XModemStatusEventArgs(XModemStatus.Idle, 100, 0);
                        PacketSent(this, s);
                    }
                    else
                    {
                        XModemStatusEventArgs s = new XModemStatusEventArgs(XModemStatus.Idle, 0, nRet);
                        PacketSent(this, s);
                    }
                }
            }
        }

        /// <summary>
        /// crc is 1 for CRC-16 or 0 for checksum mode and also sets the packet length: 1029 bytes
        /// with CRC (3 header, 1024 data, 2 CRC) or 1028 with the checksum. Loops packet by packet
        /// until offset passes srcsz, then sends EOT and returns offset.
        /// </summary>
        int startTrans(byte[] src, int srcsz, int crc)
        {
            if (PacketSent != null)
            {
                XModemStatusEventArgs s = new XModemStatusEventArgs(XModemStatus.Transferring, 0, 0);
                PacketSent(this, s);
            }
            byte[] buff = new byte[bufsz + 6];
            byte packetNum = 1;
            int offset = 0;
            int c;

            // All is well, ready to go so start transmitting packets
            for (; ; )
            {
                // Begin with start-of-header
                buff[0] = STX;
                buff[1] = packetNum;
                // Packet number plus its ones' complement let the receiver check the header; the
                // byte counter wraps from 255 to 0, and packet 1 goes out as 1, 254.
                buff[2] = (byte)~packetNum;
                // Bytes left, capped at one packet; it turns negative once offset has passed
                // srcsz, which selects the EOT branch.
                c = srcsz - offset;
                if (c > bufsz)
                {
                    c = bufsz;
                }
                // A count of exactly 0 still sends a packet, so when srcsz is 0 or a multiple of
                // 1024 a last packet of CTRL-Z padding alone goes out before EOT; srcsz 1024 sends
                // two packets and returns 2048.
                if (c >= 0)
                {
                    Array.Clear(buff, 3, bufsz);
                    Array.Copy(src, offset, buff, 3, c);
                    if (c < bufsz)
                    {
                        // If data isn't envlope size, then pad to packet size with CTRL-Z chars as per protocol
                        for (int nPad = 3 + c; nPad < (3 + bufsz); ++nPad)
                        {
                            buff[nPad] = CTRLZ;
                        }
                    }
                    int nXMLen = 0;
                    if (crc == 1)
                    {
                        // CRC-16 over the 1024 data bytes, stored high byte first right after the
                        // data.
                        UInt16 temp = CRC16.CRC16_ccitt(buff, 3, bufsz);
                        buff[bufsz + 3] = Convert.ToByte((temp >> 8) & 0xFF);
                        buff[bufsz + 4] = Convert.ToByte(temp & 0xFF);
                        nXMLen = bufsz + 4 + crc;
                    }
                    else
                    {
                        int i;
                        byte ccks = 0;
                        // The byte addition wraps, so ccks ends as the sum of the data bytes
                        // modulo 256.
                        for (i = 3; i < bufsz + 3; ++i)
                        {
                            ccks += buff[i];
                        }
                        buff[bufsz + 3] = ccks;
                        nXMLen = bufsz + 4 + crc;
                    }

                    // init variables
                    int retry;
                    bool bSent = false;

                    // Constantly retry for changeover retries
                    for (retry = 0; retry < MAXRETRANS && !bSent; ++retry)
                    {
                        writeBuffer(buff, nXMLen);
                        c = ReadByte(1000);
                        if (c >= 0)
                        {
                            if (c == ACK)
                            {
                                ++packetNum;
                                // Advances a full packet even after a short last packet, so offset
                                // is always a multiple of 1024.
                                offset += bufsz;
                                bSent = true;
                                if (PacketSent != null)
                                {
                                    double dChange = ((100.0 * (double)offset) / srcsz);
                                    XModemStatusEventArgs s = new XModemStatusEventArgs(XModemStatus.Transferring, dChange, 0);
                                    PacketSent(this, s);
                                }
                            }
                            if (c == CAN)
                            {
                                c = ReadByte(1000);
                                if (c == CAN)
                                {
                                    writeByte(ACK);
                                    DiscardInBuffer();
                                    return -1;
                                }
                            }
                        }
                    }
                    if (bSent == false)
                    {
                        // too many retries
                        writeByte(CAN);
                        writeByte(CAN);
                        writeByte(CAN);
                        DiscardInBuffer();
                        return -4;
                    }
                }

                else
                {
                    // We have sent the entire file in packets now lets send EOT but retry 10 times
                    for (int nRetry = 0; nRetry < 10; ++nRetry)
                    {
                        // send EOT
                        writeByte(EOT);
                        c = ReadByte(500);
                        if (c == ACK)
                        {
                            break;
                        }
                    }

                    DiscardInBuffer();
                    if (c == ACK)
                    {
                        return offset;
                    }
                    else
                    {
                        //eot never ack'ed!!!
                        return -5;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the next received byte as 0 to 255, or -1 if none arrives within Timeoutms.
        /// </summary>
        private int ReadByte(int Timeoutms)
        {
            int result;

            if (m_RxQueueEvent.WaitOne(Timeoutms))
            {
                // Pulse in a lock...... Avoids 2 threads both decrementing
                // the semaphore in the case when only 1 byte has been queued.
                lock (m_RxQueue)
                {
                    result = m_RxQueue.Dequeue();

                    // Clear buffer event if Queue is empty
                    if (m_RxQueue.Count == 0)
                    {
                        m_RxQueueEvent.Reset();
                    }
                }
            }
            else
            {
                result = -1;
            }

            return result;
        }
        /// <summary>
        /// Appends incoming data under the queue lock, so it can be called from another thread
        /// while a transfer waits in ReadByte; empty arrays are ignored and a null array throws on
        /// the Length check.
        /// </summary>
        public void ReceiveBytes(byte[] bytes)
        {
            if (bytes.Length > 0)
            {
                // Wrap bytes into our data type (Must be kept in sync!)
                lock (m_RxQueue)
                {
                    // Queue up the requested number of bytes
                    foreach (byte byteIn in bytes) { m_RxQueue.Enqueue(byteIn); }

                    // Set a queue signal for all bytes..
                    m_RxQueueEvent.Set();
                }
            }
        }

        /// <summary>
        /// Clears the queue and resets the event together under the lock so the two stay
        /// consistent.
        /// </summary>
        private void DiscardInBuffer()
        {
            lock (m_RxQueue)
            {
                m_RxQueue.Clear();
                m_RxQueueEvent.Reset();
            }
        }
        private void writeBuffer(byte[] xbuff, int size)
        {
            m_TransmitDelegate(xbuff, size);
        }

        private void writeByte(byte b)
        {
            m_TransmitDelegate(new byte[] { b }, 1);
        }

    }
}
