/*
 * Queues register writes for the hardware and sends them one at a time from a single background
 * thread. Callers on any thread use a SendCommand overload, which wraps the request in a
 * HardwareCommand and appends it to m_pendingCommands under m_lock. The dispatcher thread then
 * takes the oldest entry and calls Hardware.WriteRegisterBit, WriteRegisters or WriteRegister. The
 * static constructor creates the thread through Initialize but starts it only in online mode, and
 * no write is sent while Hardware.Result equals its default. Cleanup ends the loop and discards
 * whatever is still queued.
 */
using System.Collections.Generic;
using System.Threading;

namespace TALRARIO
{
    internal static class HardwareCommandDispatcher
    {
        /// <summary>
        /// Loop flag for the dispatcher thread, set true just before the thread starts and false by
        /// Cleanup.
        /// </summary>
        private static bool m_keepRunning;
        private static List<HardwareCommand> m_pendingCommands;
        /// <summary>
        /// Being readonly, the same lock object still guards the list after Initialize replaces it.
        /// </summary>
        private static readonly object m_lock = new object();
        private static Thread m_dispatcherThread;

        static HardwareCommandDispatcher()
        {
            Initialize();
        }

        public static bool Initialize()
        {
            // The list is shared by the caller threads and the dispatcher thread under m_lock.
            m_pendingCommands = new List<HardwareCommand>();
            m_dispatcherThread = new Thread(new ThreadStart(DispatcherThread));
            m_dispatcherThread.Priority = ThreadPriority.Highest;
            // In any other mode the thread is created but never started, so commands can still be
            // queued but stay in the list.
            if(App.AppMode == SyviRix.PCSettingsConfig.ApplicationMode.Online)
            {
                m_keepRunning = true;
                m_dispatcherThread.Start();
            }
            return true;
        }

        public static bool Cleanup()
        {
            // The loop sees the cleared flag only at its next check, which can be up to a second
            // later if it is sleeping. The thread is not joined, so a command already taken from
            // the list may still be written after Cleanup returns.
            m_keepRunning = false;
            lock (m_lock) m_pendingCommands.Clear();
            return true;
        }


        /// <summary>
        /// The command targets the first chassis address, which is the default in HardwareCommand.
        /// A true result means only that the write was queued, not that it reached the hardware.
        /// </summary>
        public static bool SendCommand(HardwareRegister.RegisterEnum eRegister, ushort uValue)
        {
            HardwareCommand hwCommand = new HardwareCommand(eRegister, uValue); //need to create new object only in this case.
            lock (m_lock) m_pendingCommands.Add(hwCommand);
            return true;
        }

        /// <summary>
        /// Values must not be null. More than one value becomes one multi-register write, and
        /// copying them empties the caller's list. One value becomes a single-register write, and
        /// an empty list queues nothing. Example: {5, 7} queues one command with RegValue {5, 7}
        /// and leaves values empty.
        /// </summary>
        public static bool SendCommand(HardwareRegister.RegisterEnum eRegister, List<ushort> values)
        {
            if (values.Count > 1)
            {
                HardwareCommand hwCommand = new HardwareCommand(eRegister, values);
                lock (m_lock) m_pendingCommands.Add(hwCommand);
            }
            else
            {
                HardwareCommand hwCommand;
                foreach (var value in values)
                {
                    hwCommand = new HardwareCommand(eRegister, value); // need to create new instance of holder in loop as call is impending.
                    lock (m_lock) m_pendingCommands.Add(hwCommand); 
                    eRegister++;
                }
            }
            return true;
        }

        public static bool SendCommand(HardwareRegister.RegisterEnum eRegister,
                                       int nBitPos, bool bValue)
        {
            HardwareCommand hwCommand = new HardwareCommand(eRegister, nBitPos, bValue); //need to create new object only in this case.
            lock (m_lock) m_pendingCommands.Add(hwCommand);
            return true;
        }

        public static bool SendCommand(byte boardAddress, HardwareRegister.RegisterEnum eRegister, int nBitPos, bool bValue)
        {
            HardwareCommand hwCommand = new HardwareCommand(boardAddress, eRegister, nBitPos, bValue); //need to create new object only in this case.
            lock (m_lock) m_pendingCommands.Add(hwCommand);
            return true;
        }

        private static void DispatcherThread()
        {
            while (m_keepRunning)
            {
                // Until Hardware.Result differs from the default of ComPort.Result, nothing is
                // sent and the check repeats every 1000 ms.
                if (Hardware.Result != default(ComCommunication.ComPort.Result))
                {
                    // This unlocked count is only a quick test; it is checked again under the lock
                    // because Cleanup can clear the list in between. The continue inside the lock
                    // still releases it.
                    if (m_pendingCommands.Count > 0)
                    {
                        //read the command
                        HardwareCommand hwCommand;
                        lock (m_lock)
                        {
                            if (m_pendingCommands.Count == 0)
                                continue;
                            // Taking index 0 keeps first-in, first-out order, so writes reach the
                            // hardware in the order they were queued.
                            hwCommand = m_pendingCommands[0];
                            m_pendingCommands.RemoveAt(0);
                        }
                        HardwareRegister.RegisterEnum eRegister = hwCommand.Register;
                        switch (hwCommand.CommandType)
                        {
                            case HardwareCommand.HardwareCommandType.WriteCoil:
                                // A coil write passes the register as a byte, along with the board
                                // address stored in the command.
                                Hardware.WriteRegisterBit(hwCommand.BoardAddress, (byte) eRegister, hwCommand.BitPosition, hwCommand.CoilValue);
                                break;
                            case HardwareCommand.HardwareCommandType.WriteRegister:
                                {
                                    // RegValue is never empty for commands queued here. The
                                    // single-value constructor adds one entry, and SendCommand
                                    // uses the list constructor only for more than one value.
                                    if (hwCommand.RegValue.Count > 1)
                                        Hardware.WriteRegisters(hwCommand.BoardAddress, eRegister, hwCommand.RegValue);
                                    else
                                        Hardware.WriteRegister(hwCommand.BoardAddress, eRegister, hwCommand.RegValue[0]);
                                }
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        // With an empty queue a new command can wait up to about 500 ms; while
                        // entries remain, they are sent back to back with no pause.
                        Thread.Sleep(500);
                    }
                }
                else
                {
                    Thread.Sleep(1000);
                }
            }
        }

        private class HardwareCommand
        {
            HardwareCommandType        m_commandType;
            HardwareRegister.RegisterEnum              m_register;
            /// <summary>
            /// Each command starts on the first chassis; only the constructor that takes
            /// boardAddress changes it.
            /// </summary>
            byte                       m_bBoardAddress = Hardware.ChassisAddresses[0];
            int                        m_bitPosition;
            List<ushort>               m_regValue = new List<ushort>();
            bool                       m_coilValue;

            internal HardwareCommandType CommandType
            {
                get
                { 
                    return m_commandType;
                }
                set
                {
                    m_commandType = value;
                }
            }

            public HardwareRegister.RegisterEnum Register
            {
                get
                { 
                    return m_register;
                }
                set 
                { 
                    m_register = value;
                }
            }

            public byte BoardAddress
            {
                get
                {
                    return m_bBoardAddress;
                }
                set
                {
                    m_bBoardAddress = value;
                }
            }

            public int BitPosition
            {
                get
                { 
                    return m_bitPosition;
                }
                set 
                {
                    m_bitPosition = value; 
                }
            }

            public List<ushort> RegValue
            {
                get 
                { 
                    return m_regValue; 
                }
                set
                { 
                    m_regValue = value;
                }
            }

            public bool CoilValue
            {
                get
                { 
                    return m_coilValue; 
                }
                set 
                {
                    m_coilValue = value; 
                }
            }

            public HardwareCommand(HardwareRegister.RegisterEnum register, ushort regValue)
            {
                CommandType = HardwareCommandType.WriteRegister;
                m_register = register;
                this.m_regValue.Add(regValue);
            }
            public HardwareCommand(HardwareRegister.RegisterEnum register, List<ushort> regValue)
            {
                CommandType = HardwareCommandType.WriteRegister;
                m_register = register;
                // Each pass copies the head value and removes it from the caller's list, which
                // keeps the order; the loop ends when regValue is empty.
                while (regValue.Count > 0)
                {
                    this.m_regValue.Add(regValue[0]);
                    regValue.RemoveAt(0);
                }
            }

            public HardwareCommand(HardwareRegister.RegisterEnum register, int bitPosition, bool coilValue)
            {
                CommandType = HardwareCommandType.WriteCoil;
                m_register = register;
                m_bitPosition = bitPosition;
                m_coilValue = coilValue;
            }

            public HardwareCommand(byte boardAddress, HardwareRegister.RegisterEnum register, int bitPosition, bool coilValue)
            {
                CommandType = HardwareCommandType.WriteCoil;
                m_register = register;
                m_bitPosition = bitPosition;
                m_coilValue = coilValue;
                m_bBoardAddress = boardAddress;
            }

            /// <summary>
            /// WriteCoil sets one bit of a register and WriteRegister writes one or more whole
            /// registers. No constructor here produces None, so the dispatcher would skip such a
            /// command.
            /// </summary>
            internal enum HardwareCommandType
            {
                None = 0,
                WriteCoil,
                WriteRegister,
            };
        }
    }
}
