/*
 * Base class for a module on a board, picked out by its board address, that reads and writes
 * numbered registers through the Hardware class. Each getter reads one or two registers and
 * reports success with a bool or leaves its output untouched, and ToRevString turns a revision
 * register into a two-character string. Only subclasses can build an instance, since the
 * constructor is protected. Disposal only sets a flag.
 */
using System;
using System.Collections.Generic;
using ComCommunication;

namespace TALRARIO.Model
{
    public class ACA3700AutoSamplerAndPump: System.IDisposable
    {
        ~ACA3700AutoSamplerAndPump()
        {
            // Passes false to mark a call from the finalizer. Dispose(bool) does the same thing
            // either way, setting only m_bIsDisposed.
            Dispose(false);
        }

        protected enum RegisterStatusMask : byte
        {
            /// <summary>
            /// Each IsmaTec value is the matching Cetac value plus 8, so the same offset tells the
            /// two devices apart.
            /// </summary>
            CommunicatingCetac = 0x00,
            MacroBusyCetac = 0x01,
            CetacError = 0x02,
            CommunicatingIsmaTec = 0x08,
            MacroBusyIsmaTec = 0x09,
            IsmaTecError = 0x0a,
        }

        protected enum Register : byte
        {
            /// <summary>
            /// Cast to byte before being sent to Hardware. FirmWareRev (0x14) and PCARev (0x15) sit
            /// next to each other, which lets GetBoardInfo read both in one two-register request.
            /// </summary>
            StatusMask = 0,
            CetacRow = 1,
            CetacColumn = 2,
            CetacDepth = 3,
            CetacTraySize = 4,
            CetacMacro = 5,
            CetacVersion = 6,

            IsmatecSetSpeed = 0x08,
            IsmatecCurrentSpeed = 0x09,
            IsmatecMacro = 0x0A,
            IsmatecVersion = 0x0B,

            FirmWareRev = 0x14,
            PCARev = 0x15,

            Switchtobootloadupgrademode = 0x1E,
            AbortCommand = 0x1F
        }


        public enum RegisterCetacMacro : byte
        {
            Home = 72,
            Size = 83,
            Tube = 84,
            Pumpon = 80,
            PumpOff = 79,
            Rinse = 82,
            Moveneedledownx = 68,
            MoveNeedleUp = 85,
            ABSmove = 65,
            Status = 81,
            Version = 86
        }

        public enum RegisterIsmatecMacro : byte
        {
            PumpOn = 80,
            PumpOff = 79,
            PumpForward = 70,
            PumpReverse = 82,
            PumpSpeed = 83,
            Status = 81,
            Version = 86
        }

        private int m_chassisIndex;
        public int ChassisIndex
        {
            get { return m_chassisIndex; }
            set { m_chassisIndex = value; }
        }

        private bool m_enabled = true;
        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public bool IsDisposed
        {
            // The setter is public, so outside code can clear or set the disposed flag directly.
            get { return m_bIsDisposed; }
            set { m_bIsDisposed = value; }
        }

        protected byte m_boardAddress;
        public byte BoardAddress
        {
            get { return m_boardAddress; }
            set { m_boardAddress = value; }
        }

        // To detect redundant calls to dispose
        private bool m_bIsDisposed = false;

        /// <summary>
        /// Protected, so only derived module classes set the chassis index, enabled flag and board
        /// address.
        /// </summary>
        protected ACA3700AutoSamplerAndPump(int chassisIndex, bool enabled, byte boardAddress)
        {                      
            ChassisIndex = chassisIndex;
            Enabled = enabled;
            BoardAddress = boardAddress;
        }

        /// <summary>
        /// Reads the register from each module in the chassis
        /// </summary>
        /// <param name="registerAddress"></param>
        /// <param name="nCount"></param>
        /// <returns></returns>
        protected bool ReadRegister(ACA3700AutoSamplerAndPump.Register registerAddress, int nCount,  ref List<ushort> lstValues, ref ComPort.Result result)
        {                        
            // The final true argument is always passed, and ReadRegister's callers cannot change
            // it.
            Hardware.ReadRegister(this.m_boardAddress, (byte)registerAddress, nCount, ref lstValues, ref result, true);
            // Success needs both a ReadSuccess result and at least one value. A successful read
            // that returns an empty list still counts as a failure.
            return result == ComPort.Result.ReadSuccess && lstValues.Count>0;
            
        }

        /// <summary>
        /// Sends a Command to the module
        /// </summary>       
        /// <param name="uValue"></param>
        /// <returns></returns>
        protected bool WriteRegister(ACA3700AutoSamplerAndPump.Register registerAddress, ushort uValue)
        {
           // Returns whatever Hardware.WriteRegister reports. Unlike ReadRegister, no result code
           // comes back to the caller.
           return Hardware.WriteRegister(m_boardAddress, (byte)registerAddress, uValue);
        }

        /// <summary>
        /// Gets the Status Mask value
        /// </summary>
        /// <returns></returns>
        public bool GetStatusMask(ref ushort statusMask)
        {            
            List<ushort> lstValues = new List<ushort>();
            ComPort.Result result = ComPort.Result.ReadSuccess;
            // The bool from ReadRegister is ignored and the same test is made again below. On
            // failure statusMask keeps the caller's value.
            this.ReadRegister(Register.StatusMask, 1, ref lstValues, ref result);
            if (result == ComPort.Result.ReadSuccess && lstValues.Count > 0)
            {
                statusMask = lstValues[0];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the FirmWare Rev
        /// </summary>
        /// <returns></returns>
        public bool GetFirmwareRevision(ref ushort firmwareRevision)
        {
            List<ushort> lstValues = new List<ushort>();
            ComPort.Result result = ComPort.Result.ReadSuccess;
            this.ReadRegister(Register.FirmWareRev, 1, ref lstValues, ref result);
            if (result == ComPort.Result.ReadSuccess && lstValues.Count > 0)
            {
                firmwareRevision = lstValues[0];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the PCA Rev Number
        /// </summary>
        /// <returns></returns>
        public bool GetPCARevision(ref ushort pcaRevision)
        {            
            List<ushort> lstValues = new List<ushort>();
            ComPort.Result result = ComPort.Result.ReadSuccess;
            this.ReadRegister(Register.PCARev, 1, ref lstValues, ref result);
            if (result == ComPort.Result.ReadSuccess && lstValues.Count > 0)
            {
                pcaRevision = lstValues[0];
                return true;
            }
            else
            {
                return false;
            }
        }

        public void GetBoardInfo(ref string strFWRev, ref string strPCARev)
        {
            List<ushort> lstValues = new List<ushort>();
            ComPort.Result result = ComPort.Result.ReadSuccess;
            // Reads two registers from FirmWareRev onward: index 0 is the firmware revision and
            // index 1 is the PCA revision. If fewer than two come back, both ref strings are left
            // as the caller passed them.
            this.ReadRegister(Register.FirmWareRev, 2, ref lstValues, ref result);
            if (result != ComPort.Result.ReadSuccess || lstValues.Count < 2)
            {
                return;
            }

            strFWRev = ToRevString(lstValues[0]);
            strPCARev = ToRevString(lstValues[1]);
            
        }

        protected string ToRevString(ushort fwRev)
        {
            // The variable named high holds the low-order byte and low holds the high-order byte.
            // The high-order byte therefore becomes the first character: 0x4142 gives low 0x41 'A'
            // and high 0x42 'B', so the result is "AB".
            byte high = (byte)(fwRev & 0xFF);
            byte low = (byte)(fwRev >> 8);

            string rev = "";
            try
            {
                rev += ((char)low).ToString();
                rev += ((char)high).ToString();
            }
            catch
            {
            }

            return rev;
        }

        //IDisposable interface
        public virtual void Dispose()
        {
            // Call the Dispose function with a parameter of True to cleanup managed and unmanaged resources
            Dispose(true);

            // No need to call the finalizer since the above dispose call should handle all cleanup
            GC.SuppressFinalize(this);
        }

        // This function is called by both the destructor and Dispose function
        protected virtual void Dispose(bool Disposing)
        {
            // No resources are released in either branch. The method only records that disposal
            // has happened, so repeat calls have no further effect.
            if(!m_bIsDisposed)
            {
            }



            m_bIsDisposed = true;
        }

    }


}
