using System;
using System.IO.Ports;
using System.Threading;

using TALRARIO.Controller;

using static TALRARIO.Model.AutoDilutorDefinitions;

using FileDbHandler;

namespace TALRARIO.Model
{
    /// <summary>
    /// Abstraction of communications to the hardware as a single object. This abstraction provides the functions of the GUI
    /// but it is not tied to the GUI in any way. It does not handle updating GUI or files or even checks that the GUI is in the
    /// correct state for the function that is called.
    /// Cleanly separating the core functionality of the application from the GUI maximizes re-use and facilitates maintenance of the project.
    /// </summary>
    public class ACA3700AutoDilutor : IDisposable
    {
        // To detect redundant calls to dispose
        private bool m_bIsDisposed = false;
        /// <summary>
        /// Created once in the constructor and reused across Stop and Start. Stop closes it, and
        /// nothing in this class replaces it.
        /// </summary>
        private ACA3700SerialPort m_serialPort;

        private bool m_initialized = false;
        /// <summary>
        /// Use the text property to read an error string describing the reason of the last error
        /// </summary>
        public string GetErrorMessage
        {
            // Set only by Start and Stop when they catch an exception. Later successful calls
            // leave it unchanged, so an earlier message can still be read.
            get { return m_errorMsg; }
        }
        private int MaxSteps
        {
            get;
            set;
        }
        private int MinSteps
        {
            get;
            set;
        }
        private int MaxSpeed
        {
            get;
            set;
        }
        private int MinSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// Property that indicates if a connection is actives
        /// </summary>
        public bool IsOnline { get
            {
                if (m_serialPort == null)
                {
                    return false;
                }

                return m_serialPort.IsOpen;
            }
        }
        public bool Initialized
        {
            get
            {
                return m_initialized;
            }
        }


        private string m_errorMsg = string.Empty;
        private string m_portName = string.Empty;

        /// <summary>
        /// Constructing creates the port object but does not open it. Call Start or
        /// InitializeDilutor before sending any command.
        /// </summary>
        public ACA3700AutoDilutor(string portName)
        {
            m_portName = portName;

            MaxSteps = 48000;
            MinSteps = 0;
            // MaxSpeed holds the lower numeric bound and MinSpeed the upper one, so the syringe
            // checks accept speeds 2 through 3692 inclusive. Swapping the two values would make
            // every speed check fail, because any number is either below 3692 or above 2.
            MaxSpeed = 2;
            MinSpeed = 3692;

            // Odd parity and one stop bit are fixed here together with 9600 and 7. These must
            // match the dilutor's line settings.
            m_serialPort = new ACA3700SerialPort(m_portName, 9600, Parity.Odd, 7, StopBits.One, 500, 500);

        }

        /// <summary>
        /// initialize the Auto Dilutor checking version and go to absolute postion 0
        /// Auto Dilutor is An internal device used for calibrrion standard creator. 
        /// The diluent is saved in one tank and the ampules containing the samples are saved in another. 
        /// You add diluent to weighed ampules to create dilutions and calibration standards. 
        /// The purpose of the dilutor was to introduce just a few milligrams of sample into a 9ml osmometer cup.
        /// </summary>
        public bool InitializeDilutor(bool force = false)
        {
            // Stop clears m_initialized, so with force set the early return below is skipped and
            // the full handshake runs again on a reopened port.
            if (force)
            {
                Stop();
            }

            // A second call without force returns true without touching the port or sending
            // anything.
            if (m_initialized)
            {
                DebugLog.Add("ACA3700AutoDilutor: Auto Dilutor already initialized." );
                return m_initialized;
            }

            if (Start())
            {
                DebugLog.Add("ACA3700AutoDilutor: Initializing Auto Dilutor");
                string receiveBuffer = string.Empty;
                // Initialization has two steps. The address reply must start with exactly "1a\r",
                // and only then is INITIALIZE_INSTRUMENT sent. m_initialized becomes true only
                // when that second reply starts with ACK.
                if (ExecuteCommand(AutoDilutorCommand.AUTO_ADDRESS, ref receiveBuffer))
                {
                    // The length check guards the three indexed reads below. A short or empty
                    // reply falls through and leaves the dilutor uninitialized.
                    if (receiveBuffer.Length >= 3)
                    {
                        if ((receiveBuffer[0] == '1') && (receiveBuffer[1] == 'a') && (receiveBuffer[2] == '\r'))
                        {
                            if (ExecuteCommand(AutoDilutorCommand.INITIALIZE_INSTRUMENT, ref receiveBuffer))
                            {
                                if (receiveBuffer.Length > 0)
                                {
                                    if (CheckAck(receiveBuffer[0]) == true)
                                    {
                                        DebugLog.Add("ACA3700AutoDilutor:  Auto Dilutor initialized");
                                        m_initialized = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // This branch runs only when the port could not be opened. A port that opens but
                // fails either handshake step leaves m_initialized false without logging this
                // line.
                DebugLog.Add("ACA3700AutoDilutor:  Auto Dilutor initialization failed");
                m_initialized = false;
            }


            // True only after both handshake steps were acknowledged, or when already initialized.
            return m_initialized;
        }

        /// <summary>
        /// Clears the last error message read using the GetErrorMessage property.
        /// </summary>
        private void ClearErrorMessage()
        { 
            m_errorMsg = string.Empty;
        }

        /// <summary>
        /// Starts Auto Dilutor communications on it's comm port 
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            try
            {
                DebugLog.Add("ACA3700AutoDilutor: Inside Auto Dilutor Start");
                // Opening is skipped when the port is already open, but DilutorOnline is still
                // raised. Repeated Start calls therefore notify the controller each time.
                if (!m_serialPort.IsOpen)
                {
                    DebugLog.Add("ACA3700AutoDilutor: Attempting to open Dilutor Port " + m_serialPort.PortName);
                    m_serialPort.Open();
                    // A fresh open is followed by a 100 ms pause before IsOpen is read and the
                    // controller is told the dilutor is online.
                    System.Threading.Thread.Sleep(100);
                }

                if (m_serialPort.IsOpen)
                {
                    DilutorController.Instance.DilutorOnline();
                }
                
                return m_serialPort.IsOpen;
            }
            catch (UnauthorizedAccessException ex)
            {
                // Every failure path only records the message for GetErrorMessage and then reaches
                // the false return below. No exception leaves Start.
                m_errorMsg = ex.Message;

            }
            catch (ArgumentOutOfRangeException ex)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so this catch must
                // stay above that one. The reverse order does not compile.
                m_errorMsg = ex.Message;
            }
            catch (ArgumentException ex)
            {
                m_errorMsg = ex.Message;
            }
            catch (System.IO.IOException ex)
            {
                m_errorMsg = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                m_errorMsg = ex.Message;
            }
            catch (Exception ex)
            {
                m_errorMsg = ex.Message;
            }

            DebugLog.Add("ACA3700AutoDilutor: Auto Dilutor Start failed" );
            return false;
        }

        /// <summary>
        /// Closes Auto Dilutor communications
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            try
            {
                DebugLog.Add("ACA3700AutoDilutor: Inside Auto Dilutor Stop");
                // The flag is cleared before the port is closed, so even if Close throws, the next
                // InitializeDilutor performs the full handshake.
                m_initialized = false;
                if (m_serialPort != null && m_serialPort.IsOpen == true)
                {
                    DebugLog.Add("Attemting to close Dilutor Port " + m_serialPort.PortName);
                    m_serialPort.Close();
                }

                // DilutorOffline is raised even when the port was already closed.
                DilutorController.Instance.DilutorOffline();

                return true;

            }
            catch (System.IO.IOException ex)
            {
                m_errorMsg = ex.Message;
            }
            catch (Exception ex) 
            {
                m_errorMsg = ex.Message;
            }

            // Reached only when Close or the offline notification throws. The message is kept for
            // GetErrorMessage.
            return false;
        }

        public void SetValvePositionA()
        {
           // Output value 1 selects position A and value 2 position B. The 100 ms pause runs
           // whether or not DigitalOut was acknowledged.
           DigitalOut(1);
            // Need to add filtration delay time  between diligent and sample valve open
            Thread.Sleep(100);
        }

        public void SetValvePositionB()
        {
            DigitalOut(2);
            // Need to add filtration delay time  between diligent and sample valve open
            Thread.Sleep(100);

        }

       
        /// <summary>
        /// Gets the command information for a Auto Dilutor command.
        /// </summary>
        /// <param name="command">Command to get information for.</param>
        /// <returns>Auto Dilutor Command Information.</returns>
        private AutoDilutorCommandInfo GetCommandInfo(AutoDilutorCommand command)
        {
            // Return null if the module does not contain the command
            if (!AutoDilutorDefinitions.DilutorCommands.ContainsKey(command))
            {
                // Callers treat null as an unsupported command and return false without writing to
                // the port.
                return null;
            }
            // Return the requested Auto Dilutor command information
            return AutoDilutorDefinitions.DilutorCommands[command];
        }
          

        /// <summary>
        /// Executes an Auto Dilutor command with optional parameters and output.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <param name="receiveBuffer">Output. The byte array that is populated by the executed command.</param>
        /// <returns>True if the command was successfully sent.</returns>
        private bool ExecuteCommand(AutoDilutorCommand command, ref string receiveBuffer)
        {
            // Get the command information for the command
            AutoDilutorCommandInfo autoDilutorCommandInfo =
                GetCommandInfo(command);

            // If no information was found, return false. The command is not supported.
            if (autoDilutorCommandInfo == null)
            {
                return false;
            }

            // Validate that the COM port is connected
            if (m_serialPort == null)
            {
                return false;
            }

            // Execute the command and return the result
            return m_serialPort.SendAndReceive(
                autoDilutorCommandInfo.Command,
                ref receiveBuffer,
                autoDilutorCommandInfo.MinimumReceiveBytes,
                autoDilutorCommandInfo.MaximumReceiveBytes);
        }


        /// <summary>
        /// Executes dilutor commands that have been buffered into the dilutor. 
        /// </summary>
        /// <returns></returns>
        public bool ExecuteBuffer()
        {
            string receiveBuffer = string.Empty;
            // ExecuteCommand only reports that the exchange completed. Success here also requires
            // the reply to start with ACK (0x06), and an empty reply counts as failure. The other
            // single-command methods follow the same rule.
            if (ExecuteCommand(AutoDilutorCommand.EXECUTE_BUFFER, ref receiveBuffer))
            {                 
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }                
            }

            return false;
            
        }

        /// <summary>
        /// Halts dilutor operations
        /// </summary>
        /// <returns></returns>
        public bool Halt()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.HALT, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Resumes dilutor operations after halt is called.
        /// </summary>
        /// <returns></returns>
        public bool Resume()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.RESUME, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears dilutor buffer
        /// </summary>
        /// <returns></returns>
        public bool Clear()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.CLEAR_BUFFER, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Resets dilutor back to default operating parameters.
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.RESET, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Check timer status. to monitor initialize and resume functions status. 
        /// </summary>
        /// <returns></returns>
        public bool CheckTimerStatus()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.TIMER_STATUS, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Sends a custom command to the Auto Dilutor
        /// </summary>
        /// <param name="command">Custom command value. This value is inserted into the Command value for the custom command.</param>
        /// <returns>True if success, false otherwise.</returns>
        public bool LoadCmnd(string command)
        {
            string receiveBuffer = string.Empty;

             AutoDilutorCommandInfo autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.CUSTOM_COMMAND);
            if (autoDilutorCommandInfo != null)
            {       

            // The caller's text fills placeholder {0} of the custom template. It is passed as an
            // argument, so braces inside it are not treated as format items.
            string formattedCommand = string.Format(
                    autoDilutorCommandInfo.Command,
                    command);

            // This sends directly on the port rather than through ExecuteCommand, because
            // ExecuteCommand would send the unformatted template.
            if (m_serialPort.SendAndReceive(
                formattedCommand,
                ref receiveBuffer,
                autoDilutorCommandInfo.MinimumReceiveBytes,
                autoDilutorCommandInfo.MaximumReceiveBytes))
                {
                    // Return the result - Should be 0x06 on success
                    if (receiveBuffer.Length > 0)
                    {
                        if (CheckAck(receiveBuffer[0]) == true)
                        {
                            return true;
                        }
                    }

                }
            }


            return false;
        }

        /// <summary>
        /// Sets Valve Out Position 
        /// </summary>
        /// <returns></returns>
        public bool SetValveOut()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.SET_VALVE_OUT, ref receiveBuffer))
            {

                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }

            }

            return false;

        }

        /// <summary>
        /// Sets Valve In Possition the equiviant to the initial posiiton
        /// </summary>
        /// <returns></returns>
        public bool SetValveIn()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.SET_VALVE_IN, ref receiveBuffer))
            {

                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return true;
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Controls Left Syringe Mode (Inject or Withdraw) and movement
        /// a mode of 0 moves the syringe down
        /// a mode of 1 moves the syringe up
        /// a mode of 2 moves syringe to an absolute position - between 0 and max steps and speed - between 2 and 3692
        /// attempts to send commands outside these ranges will return false.
        /// </summary>
        /// <param name="steps">Step value. </param>
        /// <param name="speed">Speed value .</param>
        /// <param name="mode">Up, Down, or to Absolute Location.</param>
        /// <returns>True if success, false otherwise.</returns>
        public bool SyringeLeft(int mode, int steps, int speed)
        {

            string receiveBuffer = string.Empty;
            AutoDilutorCommandInfo autoDilutorCommandInfo = null;
            // Any mode other than 0, 1 or 2 returns false without sending anything.
            switch (mode)
            {
                case 0:
                    {
                        
                        // Relative moves (modes 0 and 1) need at least one step, so a zero-step
                        // request returns false without sending. Steps above 48000 and speeds
                        // outside 2..3692 are rejected the same way.
                        if (steps > MaxSteps || steps < 1)
                            { return false;}

                        if (speed < MaxSpeed || speed > MinSpeed)
                        { return false; }

                        autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_DOWN);

                        if (autoDilutorCommandInfo != null)
                        {
                            // Placeholder {0} receives the step count and {1} the speed, both as
                            // decimal text. For example, steps 1200 and speed 50 put "1200" and
                            // "50" into the template.
                            string formattedCommand = string.Format(
                                    autoDilutorCommandInfo.Command,
                                    steps.ToString(), speed.ToString());

                            if (m_serialPort.SendAndReceive(
                                formattedCommand,
                                ref receiveBuffer,
                                autoDilutorCommandInfo.MinimumReceiveBytes,
                                autoDilutorCommandInfo.MaximumReceiveBytes))
                            {
                                // Return the result - Should be 0x06 on success
                                if (receiveBuffer.Length > 0)
                                {
                                    if (CheckAck(receiveBuffer[0]) == true)
                                    {
                                        return true;
                                    }
                                }

                            }
                        }

                        return false;


                    }

                case 1:
                    {
                        if (steps > MaxSteps || steps < 1)
                        { return false; }

                        if (speed < MaxSpeed || speed > MinSpeed)
                        { return false; }

                         autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_UP);

                        if (autoDilutorCommandInfo != null)
                        {
                            string formattedCommand = string.Format(
                                    autoDilutorCommandInfo.Command,
                                    steps.ToString(), speed.ToString());

                            if (m_serialPort.SendAndReceive(
                                formattedCommand,
                                ref receiveBuffer,
                                autoDilutorCommandInfo.MinimumReceiveBytes,
                                autoDilutorCommandInfo.MaximumReceiveBytes))
                            {
                                // Return the result - Should be 0x06 on success
                                if (receiveBuffer.Length > 0)
                                {
                                    if (CheckAck(receiveBuffer[0]) == true)
                                    {
                                        return true;
                                    }
                                }

                            }
                        }
                        
                        
                        return false;
                    }

                    

                case 2:
                    {
                        // Absolute moves accept MinSteps (0) as a target. SyringeLeft(2, 0, 100)
                        // is sent, while SyringeLeft(0, 0, 100) returns false.
                        if (steps > MaxSteps || steps < MinSteps )
                        { return false; }

                        if (speed < MaxSpeed || speed > MinSpeed )
                        { return false; }

                        autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_ABSOLUTE);

                        if (autoDilutorCommandInfo != null)
                        {
                            string formattedCommand = string.Format(
                                    autoDilutorCommandInfo.Command,
                                    steps.ToString(), speed.ToString());

                            if (m_serialPort.SendAndReceive(
                                formattedCommand,
                                ref receiveBuffer,
                                autoDilutorCommandInfo.MinimumReceiveBytes,
                                autoDilutorCommandInfo.MaximumReceiveBytes))
                            {
                                // Return the result - Should be 0x06 on success
                                if (receiveBuffer.Length > 0)
                                {
                                    if (CheckAck(receiveBuffer[0]) == true)
                                    {
                                        return true;
                                    }
                                }

                            }
                        }

                        return false;

                    }

                default:
                    {
                        return false;
                    }
            }

            
        
        }

        /// <summary>
        /// Controls Right Syringe Mode (Inject or Withdraw) and movement
        /// a mode of 0 moves the syringe down
        /// a mode of 1 moves the syringe up
        /// a mode of 2 moves syringe to an absolute position - between 0 and max steps and speed - between 2 and 3692
        /// attempts to send commands outside these ranges will return false.
        /// </summary>
        /// <param name="steps">Step value. </param>
        /// <param name="speed">Speed value .</param>
        /// <param name="mode">Up, Down, or to Absolute Location.</param>
        /// <returns>True if success, false otherwise.</returns>
        public bool SyringeRight(int mode, int steps, int speed)
        {

            string receiveBuffer = string.Empty;
            AutoDilutorCommandInfo autoDilutorCommandInfo = null;
            // Same rules as SyringeLeft: modes 0 and 1 need 1..48000 steps, mode 2 allows
            // 0..48000, and every mode needs speed 2..3692.
            switch (mode)
            {
                case 0:
                    {
                        if (steps > MaxSteps || steps < 1)
                        { return false; }

                        if (speed < MaxSpeed || speed > MinSpeed)
                        { return false; }

                         autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_DOWN);

                        if (autoDilutorCommandInfo != null)
                        {
                            string formattedCommand = string.Format(
                                    autoDilutorCommandInfo.Command,
                                    steps.ToString(), speed.ToString());

                            if (m_serialPort.SendAndReceive(
                                formattedCommand,
                                ref receiveBuffer,
                                autoDilutorCommandInfo.MinimumReceiveBytes,
                                autoDilutorCommandInfo.MaximumReceiveBytes))
                            {
                                // Return the result - Should be 0x06 on success
                                if (receiveBuffer.Length > 0)
                                {
                                    if (CheckAck(receiveBuffer[0]) == true)
                                    {
                                        return true;
                                    }
                                }

                            }
                        }
                        
                        return false;


                    }

                case 1:
                    {
                        if (steps > MaxSteps || steps < 1)
                        { return false; }

                        if (speed < MaxSpeed || speed > MinSpeed)
                        { return false; }

                         autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_UP);

                        if (autoDilutorCommandInfo != null)
                        {
                            string formattedCommand = string.Format(
                                    autoDilutorCommandInfo.Command,
                                    steps.ToString(), speed.ToString());

                            if (m_serialPort.SendAndReceive(
                                formattedCommand,
                                ref receiveBuffer,
                                autoDilutorCommandInfo.MinimumReceiveBytes,
                                autoDilutorCommandInfo.MaximumReceiveBytes))
                            {
                                // Return the result - Should be 0x06 on success
                                if (receiveBuffer.Length > 0)
                                {
                                    if (CheckAck(receiveBuffer[0]) == true)
                                    {
                                        return true;
                                    }
                                }

                            }
                        }

                        return false;
                    }

                case 2:
                    {
                        if (steps > MaxSteps || steps < MinSteps)
                        { return false; }

                        if (speed < MaxSpeed || speed > MinSpeed)
                        { return false; }

                         autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_ABSOLUTE);

                        if (autoDilutorCommandInfo != null)
                        {
                            string formattedCommand = string.Format(
                                    autoDilutorCommandInfo.Command,
                                    steps.ToString(), speed.ToString());

                            if (m_serialPort.SendAndReceive(
                                formattedCommand,
                                ref receiveBuffer,
                                autoDilutorCommandInfo.MinimumReceiveBytes,
                                autoDilutorCommandInfo.MaximumReceiveBytes))
                            {
                                // Return the result - Should be 0x06 on success
                                if (receiveBuffer.Length > 0)
                                {
                                    if (CheckAck(receiveBuffer[0]) == true)
                                    {
                                        return true;
                                    }
                                }

                            }
                        }

                        return false;

                    }

                default:
                    {
                        return false;
                    }
            }


        }


        /// <summary>
        /// Sets the Digital Output Pins
        /// </summary>
        /// <param name="value">Custom command value. This value is inserted into the Command value for the custom command.</param>
        /// <returns>True if success, false otherwise.</returns>
        public bool DigitalOut(int value)
        {

            // Digital Out should be in range 0 to 15 
            if (value < 0 || value > 15 )
            {
                return false;
            }


            string receiveBuffer = string.Empty;

            AutoDilutorCommandInfo autoDilutorCommandInfo = GetCommandInfo(AutoDilutorCommand.SET_DIGITAL_OUT);
            if (autoDilutorCommandInfo != null)
            {
                // The value is written as decimal text into placeholder {0}. The 0..15 check
                // limits it to what fits in four bits.
                string formattedCommand = string.Format(
                    autoDilutorCommandInfo.Command,
                    value);

                if (m_serialPort.SendAndReceive(
                    formattedCommand,
                    ref receiveBuffer,
                    autoDilutorCommandInfo.MinimumReceiveBytes,
                    autoDilutorCommandInfo.MaximumReceiveBytes))
                {
                    // Return the result - Should be 0x06 on success
                    if (receiveBuffer.Length > 0)
                    {
                        if (CheckAck(receiveBuffer[0]) == true)
                        {
                            return true;
                        }
                    }

                }
            }
        


            return false;

        }

        /// <summary>
        /// Gets Value from The Digital In Pins
        /// </summary>
        /// <returns></returns>
        public int DigitalIn()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.SET_DIGITAL_IN, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {                        
                        string sReceiveBuffer = string.Empty;
                        int nRetVal = 0;
                        // The loop drops the first character (the ACK) and the last one (the
                        // trailing CR). -1 means the exchange failed or no ACK arrived. -2 means
                        // the reply was acknowledged but its middle is not an integer.
                        for (int i = 1; i < receiveBuffer.Length - 1; i++)
                        {
                            sReceiveBuffer += receiveBuffer[i].ToString();
                        }

                        if (Int32.TryParse(sReceiveBuffer, out nRetVal))
                        {
                            return nRetVal;
                        }
                        else
                        {
                            return -2;
                        }

                    }
                }
                
            }

            return -1;

        }

        /// <summary>
        /// Gets left syringe positon 
        /// returns -1 if failed
        /// </summary>
        /// <returns></returns>
        public int GetSyringePosLeft()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_LEFT_SYRINGE_POSITION, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        // Return results should be in format
                        // "<ACK>xxxxxx<CR>" where xxxxxx is syringe position
                        string sReceiveBuffer = string.Empty;
                        int nRetVal = 0;
                        // Example: "\x06" + "12000" + "\r" is seven characters, so indices 1 to 5
                        // are kept and 12000 is returned. A reply of only ACK and CR leaves an
                        // empty string, which TryParse rejects, giving -2.
                        for (int i = 1; i < receiveBuffer.Length - 1; i++)
                        {
                            sReceiveBuffer += receiveBuffer[i].ToString();
                        }

                        if (Int32.TryParse(sReceiveBuffer, out nRetVal))
                        {
                            return nRetVal;
                        }
                        else
                        {
                            return -2; 
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets Right Syringe Postion
        /// return -1 if failed
        /// </summary>
        /// <returns></returns>
        public int GetSyringePosRight()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_RIGHT_SYRINGE_POSITION, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        // Return results should be in format
                        // "<ACK>xxxxxx<CR>" where xxxxxx is syringe position
                        string sReceiveBuffer = string.Empty;
                        int nRetVal = 0;
                        // Same parsing as GetSyringePosLeft. -1 and -2 both signal failure and
                        // differ only in whether an ACK arrived.
                        for (int i = 1; i < receiveBuffer.Length - 1; i++)
                        {
                            sReceiveBuffer += receiveBuffer[i].ToString();
                        }

                        if (Int32.TryParse(sReceiveBuffer, out nRetVal))
                        {
                            return nRetVal;
                        }
                        else
                        {
                            return -2;
                        }
                    }
                }

            }

            return -1;

        }

        /// <summary>
        /// Gets Syringe Valve Position 
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetValvePosition()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_VALVE_POSITION, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {                        
                        string sReceiveBuffer = string.Empty;
                        int nRetVal = 0;
                        // Same parsing as the syringe position readers, with the same -1 and -2
                        // results.
                        for (int i = 1; i < receiveBuffer.Length - 1; i++)
                        {
                            sReceiveBuffer += receiveBuffer[i].ToString();
                        }

                        if (Int32.TryParse(sReceiveBuffer, out nRetVal))
                        {
                            return nRetVal;
                        }
                        else
                        {
                            return -2;
                        }
                    }
                }

               
            }

            return -1;
        }

        /// <summary>
        /// Gets Error Status
        /// </summary>
        /// <returns></returns>
        public char[] GetErrorStatus()
        {
            // A new char array is zero-filled, so a failed exchange returns four '\0' characters
            // rather than null.
            char[] status = new char[4];
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_ERROR_STATUS, ref receiveBuffer))
            {
                // Return the result - Should be ACK 
                if (receiveBuffer.Length > 0)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {                        
                       
                        // Takes the four characters after the ACK. An acknowledged reply shorter
                        // than five characters makes Array.Copy throw instead of returning.
                        Array.Copy(receiveBuffer.ToCharArray(),1 , status, 0, 4);
                        return status;
                    }
                }
            }

            // failed, status will be all error chars
            return status;
        }       

        /// <summary>
        /// Gets the dilutor buffer status
        /// </summary>
        /// <returns></returns>
        public char PollBuffer()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.POLL_BUFFER, ref receiveBuffer))
            {
                // Return the result - Should be ACK followed by * if no error or busy instruction else n
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                       

                        return receiveBuffer[1];
                    }
                }
            }

            return '\0';
        }

        /// <summary>
        /// Gets the dilutor syringe position status
        /// </summary>
        /// <returns>"*" or "n"</returns>
        public char PollSyringeError()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.POLL_SYRINGE_ERROR, ref receiveBuffer))
            {
                // Return the result - Should be ACK followed by * if no error or n if an error has occurred.
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        // '\0' means the query itself failed, which is distinct from both '*' and
                        // 'n'.
                        return receiveBuffer[1];                        
                    }
                }
            }

            return '\0';
        }

        /// <summary>
        /// Gets the dilutor syringe value valve position status
        /// </summary>
        /// <returns>"*" or "n"</returns>
        public char PollValveError()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.POLL_VALVE_ERROR, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return receiveBuffer[1];
                    }
                }
            }

            return '\0';
        }

        /// <summary>
        /// Gets the current hardware and software configuration
        /// 8 byte buffer
        /// 0 = firmware version
        /// 1 = hardware version
        /// 2 = left syringe type
        /// 3 = right synringe type
        /// 4 = left volume
        /// 5 = right volume
        /// 6 = left diameter
        /// 7 = right diameter
        /// </summary>
        /// <returns>first character after the acknowledgement, or '\0' if failed</returns>
        public char PollConfig()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.POLL_CONFIG, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        // Only the character right after the ACK is returned. Any further
                        // characters of the reply are dropped.
                        return receiveBuffer[1];                        
                    }
                }
               
            }

            return '\0';
        }

        /// <summary>
        /// Gets the current switch status of the left syringe
        /// </summary>
        /// <returns>char  0 = no switched activated. 1 = hand switch activated</returns>
        public char PollHandProbeSwitch()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.POLL_HAND_PROBE_SWITCH, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return receiveBuffer[1];                        
                    }
                }
                
            }

            return '\0';
        }

        /// <summary>
        /// Gets the current status of left and right syringes defaults to upper case char if both are not initialized. 
        /// </summary>
        /// <returns>status character, or '\0' if failed</returns>
        public char GetStatus()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_STATUS, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return receiveBuffer[1];                        
                    }
                }
                
            }

            return '\0';
        }

        /// <summary>
        /// Gets Busy status 
        /// </summary>
        /// <returns>status character, or '\0' if failed</returns>
        public char GetBusyStatus()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_BUSY_STATUS, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return receiveBuffer[1];                        
                    }
                }
                
            }

            return '\0';
        }

        /// <summary>
        /// Gets Timer Busy status 
        /// </summary>
        /// <returns></returns>
        public char GetBusyStatusTimer()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_BUSY_STATUS_TIMER, ref receiveBuffer))
            {
                // Return the result - Should be 0x06 on success
                if (receiveBuffer.Length > 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        return receiveBuffer[1];                        
                    }
                }

               
            }

            return '\0';
        }

        /// <summary>
        /// Gets FW Ver
        /// </summary>
        /// <returns></returns>
        public string GetFirmwareVer()
        {
            string receiveBuffer = string.Empty;
            if (ExecuteCommand(AutoDilutorCommand.GET_FIRMWARE_VERSION, ref receiveBuffer))
            {
                if (receiveBuffer.Length >= 1)
                {
                    if (CheckAck(receiveBuffer[0]) == true)
                    {
                        // Return result of FW Ver
                        string sReceiveBuffer = string.Empty;
                        // Unlike the numeric readers, this keeps every character after the ACK,
                        // including a trailing CR if the reply ends with one.
                        for (int i = 1; i < receiveBuffer.Length; i++)
                        {
                            sReceiveBuffer += receiveBuffer[i].ToString();
                        }

                        return sReceiveBuffer;
                    }
                }
             
            }

            // Failure is reported as the text "ERROR", so callers must compare against it rather
            // than test for null or empty.
            return "ERROR";
        }

        /// <summary>
        /// Checks if the response for high level commands was a successful acknowledgement
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private bool CheckAck(char buffer)
        {
            // 0x06 is the ASCII ACK control character. Any other first character counts as
            // failure.
            if (buffer == '\x06')
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        //IDisposable interface
        
        /// <summary>
        /// Dispose of object.
        /// Call Dispose when you are finished using this module.
        /// After Dispose has been called, do not call any other methods.
        /// </summary>
        public virtual void Dispose()
        {
            // Call the Dispose function with a parameter of True to cleanup Managed Resources
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        // This function is called by the Dispose function
        protected virtual void Dispose(bool Disposing)
        {
            // Disposal only sets the flag. The serial port is closed by Stop, not here.
            if (!m_bIsDisposed)
            {
            }

            m_bIsDisposed = true;
        }
    }
}
