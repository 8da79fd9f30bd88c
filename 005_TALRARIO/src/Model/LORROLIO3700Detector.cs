/*
 * Reads and writes registers of six detector channels (three chassis with two channels each)
 * through Hardware, and turns the raw result buffers into per-channel signal values. The static
 * constructor builds one DetectorInfo per channel from the chassis, method and ini configuration,
 * then LoadDetectorSettings overlays enable state, detector type and polarity. ReadSignalData is
 * the main read path. Under a lock it fills two shared static lists via ReadSignalValues, which
 * tries the primary result buffer and falls back to the backup buffer after a read failure, then
 * copies photometric or general values to the caller. Each read caches the last raw values in
 * DetectorInfo and raises OnDetectorRawDataRead, and CalculateOutputs and GetOutputTexts later
 * turn those values into percentages. Status and revision reads cache their results for the Get
 * methods, and optional debug logging writes one CSV file per channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using SyviRix;
using CommonUtils;
using ComCommunication;
using FileDbHandler;
using RSTReader;

namespace TALRARIO.Model
{
    /// <summary>
    /// Provides functions to read/write registers for detector connected to the board in the instrument simulator
    /// </summary>
    public static class LORROLIO3700Detector
    {
        
        //Register addresses for detector board
        private enum Register : byte
        {
            /// <summary>
            /// Register addresses go onto the bus as single bytes through the (byte) cast in
            /// ReadRegister and WriteRegister.
            /// </summary>
            StatusMask = 0x00,
            FWRevision = 0x01,

            DetectorMode = 0x03,

            CellPotential = 0x05,
            SourceIntensity = 0x06,

            /// <summary>
            /// A single 48-word read starting at the signal buffer also covers the reference and
            /// general buffers, which ReadSignalRegisters takes from list offsets 16 and 32 past
            /// the signal words.
            /// </summary>
            ResultBufferPhotometricSignal = 0x10,
            ResultBufferPhotometricReference = 0x20,
            ResultBufferGeneral = 0x30,

            /// <summary>
            /// The backup copies sit 0x30 above the primary buffers and are read only when the
            /// primary read reports ReadFailed.
            /// </summary>
            ResultBufferPhotometricSignal_Backup = 0x40,
            ResultBufferPhotometricReference_Backup = 0x50,
            ResultBufferGeneral_Backup = 0x60,

            PhotometricSampleGain = 0x0B,
            PhotometricReferenceGain = 0x0C,
            AmperometricSampleGain = 0x0D,
            /// <summary>
            /// This shares the value 0x06 with SourceIntensity, so both names address the same
            /// register.
            /// </summary>
            PhotometricLampIntensity = 0x06

        };

        /// <summary>
        /// These are the values written to the DetectorMode register. SetDetectorMode maps
        /// DetectorTypes onto them and uses Standby (0) for any type it does not list.
        /// </summary>
        private enum DetectorMode
        {
            Standby = 0x00,
            Photometric = 0x01,
            Amperometric = 0x02,
            ISE_pH = 0x03,
            ADC = 0x04
        };


        /// <summary>
        /// OnDetectorRawDataread event handler
        /// </summary>
        public static event _OnDetectorRawDataRead? OnDetectorRawDataRead;

        /// <summary>
        /// Cached per-channel state: the configuration (address, type, polarity, scale), the last
        /// status and revision reads, and the last raw signal sample used for display outputs.
        /// </summary>
        private class DetectorInfo
        {
            public bool IsEnabled { get; set; }

            public byte BoardAddress { get; set; }

            public DetectorTypes DetectorType { get; set; }

            public SignalPolarity Polarity { get; set; }

            /// <summary>
            /// Multiplies the -log10 ratio in ReadSignalRegisters. A channel index outside the
            /// configured range reads 0 through GetScaleFactor.
            /// </summary>
            public int ScaleFactor { get; set; }

            public int DetectorStatus { get; set; }

            public string PCARevDetector { get; set; }

            public string FWRevDetector { get; set; }

            /// <summary>
            /// Holds the values from the last processed buffer entry of the most recent successful
            /// read.
            /// </summary>
            public double LastSignalSample { get; set; }

            public double LastSignalReference { get; set; }

            /// <summary>
            /// Photometric detectors keep both the sample and the reference channel. Other types
            /// keep only the general channel and leave LastSignalReference at its previous value.
            /// </summary>
            public void SetLastSIgnalValues(double signalPhotoSample, double signalPhotoReference, double signalGeneralSample)
            {
                if (this.DetectorType == DetectorTypes.Photometric)
                {
                    LastSignalSample = signalPhotoSample;
                    LastSignalReference = signalPhotoReference;
                }
                else
                {
                    LastSignalSample = signalGeneralSample;
                }
            }

            /// <summary>
            /// Maps a raw value to a percentage of 2^23. For example, a sample of 4194304 gives
            /// 4194304 / 8388608 * 100 = 50.0. The reference output stays 0 for non-photometric
            /// detectors.
            /// </summary>
            public void CalculateOutputs(out double outputValueSample, out double outputValueReference)
            {
                outputValueSample = 0;
                outputValueReference = 0;

                if (this.DetectorType == DetectorTypes.Photometric)
                {
                    outputValueSample = ((double)LastSignalSample / Math.Pow(2, 23)) * 100;
                    outputValueReference = ((double)LastSignalReference / Math.Pow(2, 23)) * 100;
                }
                else
                {
                    outputValueSample = ((double)LastSignalSample / Math.Pow(2, 23)) * 100;
                }
            }

            /// <summary>
            /// Leaves both strings unchanged when the channel is disabled, so callers see whatever
            /// text they passed in.
            /// </summary>
            public void GetOutputTexts(int sampleGain, int referenceGain, ref string outputValueSample, ref string outputValueReference)
            {
                if (IsEnabled)
                {
                    double outputSample = 0;
                    double outputReference = 0;
                    CalculateOutputs(out outputSample, out outputReference);

                    if (this.DetectorType == DetectorTypes.Photometric)
                    {
                        // Gains are shown as 2^(gain-1): gain 1 shows "1x", gain 4 shows "8x" and
                        // gain 0 shows "0.5x". With three decimals this gives text such as
                        // "50.000% (@8x)".
                        outputValueSample = String.Format("{0:f3}% (@{1}x)", outputSample, Math.Pow(2, sampleGain - 1));
                        outputValueReference = String.Format("{0:f3}% (@{1}x)", outputReference, Math.Pow(2, referenceGain - 1));
                    }
                    else
                    {
                        outputValueSample = String.Format("{0:f3}% (@{1}x)", outputSample, Math.Pow(2, sampleGain - 1));
                        outputValueReference = "n/a";
                    }
                }
            }

        }

        /// <summary>
        /// Indexed by channel 0..5. Every entry is created in the static constructor, so the
        /// accessors below only need their bounds check.
        /// </summary>
        private static DetectorInfo[] m_bBoardInfo;

        /// <summary>
        /// Serialises ReadSignalData so that concurrent callers cannot interleave their use of the
        /// two shared lists below.
        /// </summary>
        private static readonly object m_lock = new object();

        //Use static fields to than reinitializing all the time
        private static List<double>? m_lstValuesPhotoSignal = new List<double>();
        /// <summary>
        /// These lists are only filled and read inside ReadSignalData while m_lock is held.
        /// </summary>
        private static List<double>? m_lstValuesGeneral = new List<double>();

        //set first log entry of log files to have header
        private static bool[] m_isLogHeaderRequired;

        /// <summary>
        /// Runs once before first use and needs App.PCSettings, OnlineActiveConfig and
        /// ACA3700IniConfig to be loaded already. Six channels map onto three chassis with two
        /// channels each.
        /// </summary>
        static LORROLIO3700Detector()
        {
            int nNumDetectors = 3 * 2;

            m_isLogHeaderRequired = new bool[nNumDetectors];

            m_bBoardInfo = new DetectorInfo[nNumDetectors];

            for (int i = 0; i < nNumDetectors; i++)
            {
                m_isLogHeaderRequired[i] = true;
                m_bBoardInfo[i] = new DetectorInfo();

                // Integer division pairs the channels. For example, i = 5 gives chassis 2 and
                // channelIndex 5 - 4 = 1.
                int chassisIndex = i / 2;

                // i = 00 01 10 11 20 21
                // cyc = 0  0  1  1  2  2
                // chn = 0  1  0  1  0  1 = i - 2*cycle

                int channelIndex = i - 2 * chassisIndex;

                byte detectorId = App.PCSettings.ChassisConfigs[chassisIndex].DetectorAddresses[channelIndex];

                m_bBoardInfo[i].BoardAddress = detectorId;

                // This enable flag is provisional, because LoadDetectorSettings overwrites it from
                // the detector settings list.
                m_bBoardInfo[i].IsEnabled = OnlineActiveConfig.ConfigData.MethodChannels[i].Enabled;

                m_bBoardInfo[i].ScaleFactor = ACA3700IniConfig.ScaleFactor[i];

                DebugLog.Add(String.Format("Detector {0}({1}) - Scale Factor = {2}", i, m_bBoardInfo[i].BoardAddress, m_bBoardInfo[i].ScaleFactor));
            }

            // Must run after the loop, since it writes into the DetectorInfo objects created
            // there.
            LoadDetectorSettings();
        }

        /// <summary>
        /// Channels beyond the length of DetectorSettings are disabled and reset to an
        /// amperometric, normal-polarity default. For example, a list of 4 leaves channels 4 and 5
        /// disabled.
        /// </summary>
        public static void LoadDetectorSettings()
        {
            int nNumDetectors = 3 * 2;

            var lstChannels = OnlineActiveConfig.DetectorSettings;

            for (int i = 0; i < nNumDetectors; i++)
            {
                if (i < lstChannels.Count)
                {
                    m_bBoardInfo[i].IsEnabled = lstChannels[i].Enabled;

                    m_bBoardInfo[i].DetectorType = lstChannels[i].DetectorType;

                    m_bBoardInfo[i].Polarity = lstChannels[i].SignalPolarity;
                }
                else
                {
                    m_bBoardInfo[i].IsEnabled = false;
                    m_bBoardInfo[i].DetectorType = DetectorTypes.Amperometric;
                    m_bBoardInfo[i].Polarity = SignalPolarity.Normal;
                }


                
            }

                
        }

        /// <summary>
        /// Returns null rather than throwing for an index outside 0..5. The public getters turn
        /// that null into 0 or an empty string.
        /// </summary>
        private static DetectorInfo? GetDetectorInfo(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= (3 * 2)) return null;
            return m_bBoardInfo[channelIndex];
        }

        /// <summary>
        /// For out-of-range channels these accessors return address 0, Photometric, Normal or scale
        /// 0 instead of throwing an exception.
        /// </summary>
        private static byte GetBoardAddress(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= (3 * 2)) return 0;
            return m_bBoardInfo[channelIndex].BoardAddress;
        }

        private static DetectorTypes GetDetectorType(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= (3 * 2)) return DetectorTypes.Photometric;
            return m_bBoardInfo[channelIndex].DetectorType;
        }

        private static SignalPolarity GetDetectorPolarity(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= (3 * 2)) return SignalPolarity.Normal;
            return m_bBoardInfo[channelIndex].Polarity;
        }

        private static int GetScaleFactor(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= (3 * 2)) return 0;
            return m_bBoardInfo[channelIndex].ScaleFactor;
        }

        /// <summary>
        /// The bound comes from the array length rather than the constant, which gives the same six
        /// channels.
        /// </summary>
        private static bool IsChannelEnabled(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= m_bBoardInfo.Length) return false;
            return m_bBoardInfo[channelIndex].IsEnabled;
        }

        /// <summary>
        /// A disabled channel returns without touching lstValues or result, so the caller's initial
        /// result value stays in place.
        /// </summary>
        private static void ReadRegister(int channelIndex, Register registerAddress, int nCount, ref List<ushort> lstValues, ref ComPort.Result result)
        {
            if (!IsChannelEnabled(channelIndex)) return;

            Hardware.ReadRegister(GetBoardAddress(channelIndex), (byte)registerAddress, nCount, ref lstValues, ref result, true);
        }

        private static void WriteRegister(int channelIndex, Register registerAddress, ushort uValue)
        {
            if (!IsChannelEnabled(channelIndex)) return;

            Hardware.WriteRegister(GetBoardAddress(channelIndex), (byte)registerAddress, uValue);
        }

        /// <summary>
        /// Decodes one result buffer into at most seven samples. The first word is the sample
        /// count. Each sample yields a scaled log-ratio value for the photometric list and a float
        /// for the general list.
        /// </summary>
        private static void ReadSignalRegisters(int channelIndex, Register fromRegister, int nCount, ref List<double> lstValuesPhotometric, ref List<double> lstValuesGeneral, ref ComPort.Result result)
        {
            int scaleFactor = GetScaleFactor(channelIndex);
            List<ushort> lstValues = new List<ushort>();
            // The read length is a fixed 48 words, enough for the count word plus general values
            // at indices up to 46.
            ReadRegister(channelIndex, fromRegister, 48, ref lstValues, ref result);
            // After a failed read, the output lists are left as they were and no event is raised.
            if (result != ComPort.Result.ReadSuccess) return;
            // An empty reply makes this index throw. ReadSignalData catches the exception and
            // returns false.
            int readCount = (int)lstValues[0];

            
            int polarityMultiplier = 1;
            // Inverted polarity negates only the final photometric value. The general value is
            // stored without any sign change.
            if (GetDetectorPolarity(channelIndex) == SignalPolarity.Inverted)
            {
                polarityMultiplier = -1;
            }

            // The lists are cleared only after a successful read, so each call returns just the
            // samples from this buffer.
            lstValuesPhotometric.Clear();
            lstValuesGeneral.Clear();

            double outputPhotoChannel1 = 0;
            double outputPhotoChannel2 = 0;
            double outputGeneralChannel3 = 0;
            bool foundData = false;

            // At most seven samples are processed, whatever count the board reports. A count of 0
            // leaves both lists empty and foundData false.
            for (int i = 0; i < readCount && i < 7; i++)
            {
                //     float            Low   High  Peak
                // Channel #1 regs sample  0x1D  0x1E  0x1F
                // Channel #2 regs ref     0x3D  0x3E  0x3F
                // Channel #1 regs general 0x2D  0x2E  0x2F

                int peakLowIndex = (2 * i) + 1;
                // Each sample is two words, and the reference and general blocks sit 16 and 32
                // words after the signal block. For example, sample i = 2 uses indices 5, 21 and
                // 37.
                int peakHighIndex = 16 + (2 * i) + 1;

                int generalAddrIndexLow = peakHighIndex + 16;

                outputPhotoChannel1 = GetSignalValue(lstValues, peakLowIndex);
                outputPhotoChannel2 = GetSignalValue(lstValues, peakHighIndex);
                outputGeneralChannel3 = GetSignalValue(lstValues, generalAddrIndexLow);

                //calculate -log(mSample/mRefOut)
                double outputPhoto = 0;
                // A zero or negative value on either channel would make the logarithm undefined,
                // so such samples record 0.
                if (outputPhotoChannel1 > 0 && outputPhotoChannel2 > 0)
                {
                    // Example: signal 1.0, reference 10.0 and scale factor 1000 give -(log10(0.1)
                    // * 1000) = 1000.
                    outputPhoto = -(Math.Log10((outputPhotoChannel1 / outputPhotoChannel2)) * scaleFactor);
                }

                //Polarity (+/- 1)
                int finalResult = (int)outputPhoto * polarityMultiplier;

                //Add to list
                lstValuesPhotometric.Add(finalResult);
                lstValuesGeneral.Add(outputGeneralChannel3);

                //only log when the EnableDebugLog flag is set
                if (OnlineActiveConfig.ConfigData.PCSettings.EnableDebugLog)
                {
                    LogPeakSettings(channelIndex,
                        //Sensor 200nm  (High  Low)channel  Regs :   0x1D   0x1E
                        lstValues[peakLowIndex], lstValues[peakLowIndex + 1],
                        //Sensor 200nm  (High  Low)channel  Reading
                        outputPhotoChannel1,

                        //Sensor 254nm  (High  Low)channel  Regs :   0x3D  0x3E
                        lstValues[peakHighIndex], lstValues[peakHighIndex + 1],
                        //Sensor 254nm  (High  Low)channel  Reading
                        outputPhotoChannel2,

                        //difference in 254nm & 200nm  event
                        outputPhoto,
                        //Final result
                        finalResult,

                        //General ADC chl(High  Low)  Regs :   0x2D   0x2E
                        lstValues[generalAddrIndexLow], lstValues[generalAddrIndexLow + 1],
                        //General Channel Reading
                        outputGeneralChannel3);
                }   
                // After the loop, the three output variables hold the last processed sample, and
                // that sample is what gets cached and reported below.
                foundData = true;
            }

            if (foundData)
            {
                DetectorInfo? g = GetDetectorInfo(channelIndex);
                if (g != null)
                {
                    g.SetLastSIgnalValues(outputPhotoChannel1, outputPhotoChannel2, outputGeneralChannel3);
                }

                // Subscribers run synchronously on the reading thread, inside m_lock when the call
                // comes through ReadSignalData.
                OnDetectorRawDataRead?.Invoke(null, channelIndex, outputPhotoChannel1, outputPhotoChannel2, outputGeneralChannel3);
            }
        }

        private static void ReadPrimarySignalRegisters(int channelIndex, int nCount, ref List<double> lstValuesPhotoSignal, ref List<double> lstValuesGeneral, ref ComPort.Result result)
        {
            ReadSignalRegisters(channelIndex, Register.ResultBufferPhotometricSignal, nCount, ref lstValuesPhotoSignal, ref lstValuesGeneral, ref result);
        }

        private static void ReadSecondarySignalRegisters(int channelIndex, int nCount, ref List<double> lstValuesPhotoSignal, ref List<double> lstValuesGeneral, ref ComPort.Result result)
        {
            ReadSignalRegisters(channelIndex, Register.ResultBufferPhotometricSignal_Backup, nCount, ref lstValuesPhotoSignal, ref lstValuesGeneral, ref result);
        }

        /// <summary>
        /// Only ReadFailed triggers the backup read, and any other non-success result is returned
        /// as it is. The backup read overwrites result, so its outcome decides the final status.
        /// </summary>
        private static void ReadSignalValues(int channelIndex, int nCount, ref List<double> lstValuesPhotoSignal, ref List<double> lstValuesGeneral, ref ComPort.Result result)
        {
            ReadPrimarySignalRegisters(channelIndex, nCount, ref lstValuesPhotoSignal, ref lstValuesGeneral, ref result);
            if (result == ComPort.Result.ReadFailed)
            {
                //try to read values from backup registers
                lstValuesPhotoSignal.Clear();
                lstValuesGeneral.Clear();
                ReadSecondarySignalRegisters(channelIndex, nCount, ref lstValuesPhotoSignal, ref lstValuesGeneral, ref result);
            }
        }

        /// <summary>
        /// Reads the signal data values from the detector registers
        /// </summary>
        /// <param name="lstDValues">Signal value list to store the loaded values</param>
        /// <returns>Returns true if the registers are successfully read</returns>
        public static bool ReadSignalData(int channelIndex, int nCount, ref List<double> lstDValues)
        {
            // Appends to lstDValues without clearing it. Disabled channels return false and add
            // nothing.
            if (!IsChannelEnabled(channelIndex)) return false;

            lock (m_lock)
            {
                ComPort.Result result = ComPort.Result.ReadSuccess;
                m_lstValuesPhotoSignal!.Clear();
                m_lstValuesGeneral!.Clear();
                try
                {
                    ReadSignalValues(channelIndex, nCount, ref m_lstValuesPhotoSignal, ref m_lstValuesGeneral, ref result);


                    // The detector type is checked for each value: Photometric detectors copy the
                    // photometric result and all others copy the general float. Both lists have
                    // the same count because ReadSignalRegisters adds to them together.
                    for (int i = 0; i < m_lstValuesPhotoSignal.Count; i++)
                    {
                        if (GetDetectorType(channelIndex) == DetectorTypes.Photometric)
                        {
                            lstDValues.Add(m_lstValuesPhotoSignal[i]);
                        }
                        else
                        {
                            lstDValues.Add(m_lstValuesGeneral[i]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Add("Detector::ReadSignalData- Error - " + ex.Message);
                    // Any exception, including one caused by a short register reply, is logged and
                    // reported as a failed read.
                    return false;
                }

                // Also true when the primary read failed but the backup read succeeded.
                return (result == ComPort.Result.ReadSuccess);
            }
        }

        /// <summary>
        /// Convert list of ushort values to double using the signal scaling factor
        /// </summary>
        private static List<double> ToDouble(List<ushort> regValues)
        {
            // The loop stops at the reported count or at the end of the list. For example, [4, a,
            // b, c, d] reads the pairs at indices 1 and 3 and returns two values.
            List<double> lstSignal = new List<double>();

            //first value is count of following signal values

            for (int i = 1; i < regValues.Count && i <= regValues[0]; i += 2) //Push two register valuess per channel
            {
                double signalValue = GetSignalValue(regValues, i);
                lstSignal.Add(signalValue);
            }
            return lstSignal;
        }


        /// <summary>
        /// Combines the words at index and index+1, passing the later word as the first argument to
        /// FloatConverter.GetIEEEDouble. An index with no following word returns 0.
        /// </summary>
        private static double GetSignalValue(List<ushort> regValues, int index)
        {
            if (index >= 0 && index < regValues.Count -1)
            {
                ushort regAddress = regValues[index];
                return FloatConverter.GetIEEEDouble(regValues[index + 1], regAddress);
            }
            return 0;
        }

        /// <summary>
        /// Reads the board status register
        /// </summary>
        /// <returns>Returns true if the read is successful</returns>
        public static bool ReadStatus(int channelIndex)
        {
            // The cached DetectorStatus is updated only after a successful read, so GetStatus
            // keeps the previous value after a failure.
            if (!IsChannelEnabled(channelIndex)) return false;

            int status = 0;
            bool bResult = ReadStatus(channelIndex, ref status);
            if (bResult)
            {
                DetectorInfo? g = GetDetectorInfo(channelIndex);
                if (g != null) {
                    g.DetectorStatus = status;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Reads the board status register
        /// </summary>
        /// <param name="status">Variable to store the loaded status register value</param>
        /// <returns>Returns true if the read is successful</returns>
        public static bool ReadStatus(int channelIndex, ref int status)
        {
            if (!IsChannelEnabled(channelIndex)) return false;

            List<ushort> lstValues = new List<ushort>();
            ComPort.Result result = ComPort.Result.ReadSuccess;

            //Read the status register to see if the detector is present
            ReadRegister(channelIndex, Register.StatusMask, 1, ref lstValues, ref result);
            // A success result with an empty reply still counts as a failure here, and status
            // keeps its previous value.
            bool bHasValue = lstValues.Count > 0;
            if (bHasValue)
            {
                status = lstValues[0];
            }
            lstValues.Clear();
            return ((result == ComPort.Result.ReadSuccess) && bHasValue);
        }

        /// <summary>
        /// Returns the value cached by ReadStatus. This is 0 before any successful read and for an
        /// out-of-range channel.
        /// </summary>
        public static int GetStatus(int channelIndex)
        {
            DetectorInfo? g = GetDetectorInfo(channelIndex);
            
            if (g != null)
            {
                return (g.DetectorStatus);
            }
            return 0;
        }

        /// <summary>
        /// Caches both revision strings only when the read succeeds. GetFWRev and GetPCARev return
        /// them afterwards.
        /// </summary>
        public static bool ReadFWRev(int channelIndex)
        {
            string fwRev = "";
            string pcaRev = "";
            bool bResult = ReadFWRev(channelIndex, ref fwRev, ref pcaRev);
            if (bResult)
            {
                DetectorInfo? g = GetDetectorInfo(channelIndex);
                if (g != null)
                {
                    g.FWRevDetector = fwRev;
                    g.PCARevDetector = pcaRev;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Reads two consecutive words starting at FWRevision: the first becomes the firmware
        /// revision and the second the PCA revision, both formatted by CurrentHWStatus.GetRevCode.
        /// A disabled channel returns false with fwRev empty.
        /// </summary>
        public static bool ReadFWRev(int channelIndex, ref string fwRev, ref string pcaRev)
        {
            fwRev = "";
            if (!IsChannelEnabled(channelIndex)) return false;
            List<ushort> lstValues = new List<ushort>();
            ComPort.Result result = ComPort.Result.ReadSuccess;

            //Read the firmware and PCA revision registers
            ReadRegister(channelIndex, Register.FWRevision, 2, ref lstValues, ref result);
            if (lstValues.Count > 0)
            {
                fwRev = CurrentHWStatus.GetRevCode(lstValues[0]);
                pcaRev = CurrentHWStatus.GetRevCode(lstValues[1]);
            }
            lstValues.Clear();
            return (result == ComPort.Result.ReadSuccess);
        }

        /// <summary>
        /// Returns the text cached by the last successful ReadFWRev, or an empty string for an
        /// out-of-range channel.
        /// </summary>
        public static string GetFWRev(int channelIndex)
        {
            DetectorInfo? g = GetDetectorInfo(channelIndex);
            
            if (g != null)
            {
                return (g.FWRevDetector);
            }
            return "";
        }

        public static string GetPCARev(int channelIndex)
        {
            DetectorInfo? g = GetDetectorInfo(channelIndex);
            
            if (g != null)
            {
                return (g.PCARevDetector);
            }
            return "";
        }

        /// <summary>
        /// Logs peak information to a log file. mainly added for debugging the signal. 
        /// Also may prove useful for log viewer expects.
        /// </summary>
        private static void LogPeakSettings(int detectorIndex, ushort reg0x1DValue,
            ushort reg0x1EValue, double channel1Value, ushort reg0x3DValue,
            ushort reg0x3EValue, double channel2Value, double diffValue, double adjustedSignalValue, ushort reg0x2DValue,
            ushort reg0x2Evalue, double channel3Value)
        {
            if (!OnlineActiveConfig.ConfigData.PCSettings.EnableDebugLog)
            {
                return;
            }

            // Builds one CSV row in the column order of the header written by the string overload.
            // Each register word appears twice, quoted: once as lowercase hex without leading
            // zeros (0x00AB becomes "ab") and once as decimal.
            DateTime now = System.DateTime.Now;
            // Uses local time with the day first and milliseconds.
            string timeDateStr = now.ToString("dd/MM/yyyy HH:mm:ss.fff");

            timeDateStr = timeDateStr + "," + detectorIndex.ToString();
            timeDateStr = timeDateStr + ",\"" + Convert.ToString(reg0x1DValue, 16) + "\"";
            timeDateStr = timeDateStr + ",\"" + reg0x1DValue.ToString() + "\"";
            timeDateStr = timeDateStr + ",\"" + Convert.ToString(reg0x1EValue, 16) + "\"";
            timeDateStr = timeDateStr + ",\"" + reg0x1EValue.ToString() + "\"";
            timeDateStr = timeDateStr + "," + channel1Value.ToString();

            timeDateStr = timeDateStr + ",\"" + Convert.ToString(reg0x3DValue, 16) + "\"";
            timeDateStr = timeDateStr + ",\"" + reg0x3DValue.ToString() + "\"";
            timeDateStr = timeDateStr + ",\"" + Convert.ToString(reg0x3EValue, 16) + "\"";
            timeDateStr = timeDateStr + ",\"" + reg0x3EValue.ToString() + "\"";
            timeDateStr = timeDateStr + "," + channel2Value.ToString();

            timeDateStr = timeDateStr + "," + diffValue.ToString();
            //scaled value with polarity applied
            timeDateStr = timeDateStr + "," + adjustedSignalValue.ToString();

            timeDateStr = timeDateStr + ",\"" + Convert.ToString(reg0x2DValue, 16) + "\"";
            timeDateStr = timeDateStr + ",\"" + reg0x2DValue.ToString() + "\"";
            timeDateStr = timeDateStr + ",\"" + Convert.ToString(reg0x2Evalue, 16) + "\"";
            timeDateStr = timeDateStr + ",\"" + reg0x2Evalue.ToString() + "\"";
            timeDateStr = timeDateStr + "," + channel3Value.ToString();
            timeDateStr = timeDateStr + "\n";

            LogPeakSettings(detectorIndex, timeDateStr);
        }

        /// <summary>
        /// Writes to one CSV file per detector index under the Logs folder of the instrument
        /// database. detectorIndex must be 0..5, because it indexes m_isLogHeaderRequired.
        /// </summary>
        private static void LogPeakSettings(int detectorIndex, string strMsg)
        {
            if (!OnlineActiveConfig.ConfigData.PCSettings.EnableDebugLog)
            {
                return;
            }

            FileStream? fileStr = null;
            byte[] crlf = System.Text.Encoding.ASCII.GetBytes(System.Environment.NewLine);

            try
            {
                //added file open mode to create file if it does not exist
                FileMode fileMode = m_isLogHeaderRequired[detectorIndex] ? FileMode.OpenOrCreate : FileMode.Append;
                // The first call per detector in this process opens with OpenOrCreate and writes
                // the header, and later calls open with Append. The flag is static, so it resets
                // only when the process restarts.
                fileStr = File.Open(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Logs\\DetectorSignalLogs_" + detectorIndex.ToString() + ".csv", fileMode);

                //write the header if required
                if (m_isLogHeaderRequired[detectorIndex] == true)
                {
                    byte[] bData = System.Text.Encoding.UTF8.GetBytes("Time, DetectorIndex, " +
                          "Signal Low (Hex), Signal Low (Dec), " +
                          "Signal High (Hex), Signal High (Dec), Signal Float, " +
                          "Reference Low (Hex), Reference Low (Dec), " +
                          "Reference High (Hex), Reference High (Dec), Reference Float, " +
                          "Scaled Value, Scaled Value*Polarity, " +
                          "AMP High(Hex), Amp High(Dec), Amp Low(Hex), Amp Low(Dec), Amp Float");

                    fileStr.Write(bData, 0, bData.Length);
                    // header already written
                    m_isLogHeaderRequired[detectorIndex] = false;
                }
                else
                {
                    byte[] bData = System.Text.Encoding.UTF8.GetBytes(strMsg);
                    fileStr.Write(bData, 0, bData.Length);
                }

                //Always write the crlf to ensure that the last generated line is flushed correctly
                fileStr.Write(crlf, 0, crlf.Length);
            }
            finally
            {
                // The stream is closed even when opening or writing throws, and the exception
                // still propagates to the caller.
                if (fileStr != null)
                {
                    fileStr.Close();
                    fileStr.Dispose();
                }
            }


        }

        /// <summary>
        /// Sets the photometric sample gain
        /// </summary>
        /// <param name="GainValue">Gain value sent by the user</param>
        public static void SetPhotometricSampleGain(int ChannelIndex, int GainValue)
        {
            // The cast to ushort keeps only the low 16 bits in an unchecked context, so 65537
            // would write 1.
            ushort gainValue = (ushort)GainValue;
            WriteRegister(ChannelIndex, Register.PhotometricSampleGain, gainValue);
        }

        /// <summary>
        /// Sets the photometric reference gain
        /// </summary>
        /// <param name="GainValue">Gain value sent by the user</param>
        public static void SetPhotometricReferenceGain(int ChannelIndex, int GainValue)
        {
            ushort gainValue = (ushort)GainValue;
            WriteRegister(ChannelIndex, Register.PhotometricReferenceGain, gainValue);
        }

        /// <summary>
        /// Sets the Amperometric sample gain
        /// </summary>
        /// <param name="GainValue">Gain value sent by the user</param>
        public static void SetAmperometricSampleGain(int ChannelIndex, int GainValue)
        {
            ushort gainValue = (ushort)GainValue;
            WriteRegister(ChannelIndex, Register.AmperometricSampleGain, gainValue);
        }

        /// <summary>
        /// Example: 0.8 V gives 2500 + 800 = 3300, and -0.5 V gives 2000. The ushort cast drops the
        /// fraction, so 0.0015 V writes 2501.
        /// </summary>
        public static void SetCellPotential(int channelIndex, double cellPotentialValue)
        {
            // value = 2500 + (CellPotential(V) * 1000)
            ushort regValue = (ushort)(2500 + (cellPotentialValue * 1000.0));
            WriteRegister(channelIndex, Register.CellPotential, regValue);
        }

        public static void SetSourceIntensity(int channelIndex, int sourceIntensityValue)
        {
            ushort regValue = (ushort)sourceIntensityValue;
            WriteRegister(channelIndex, Register.SourceIntensity, regValue);
        }

        /// <summary>
        /// Sets the detector mode
        /// </summary>
        /// <param name="configMode">Configuration value sent by the user</param>
        public static void SetDetectorMode(int channelIndex, DetectorTypes configMode)
        {
            // Starts at 0, so any type the switch does not handle puts the detector into Standby.
            ushort regValue = 0;
            switch (configMode)
            {
                case DetectorTypes.Photometric:
                    regValue = (ushort)DetectorMode.Photometric;
                    break;
                case DetectorTypes.Amperometric:
                    regValue = (ushort)DetectorMode.Amperometric;
                    break;
                case DetectorTypes.ISE:
                    regValue = (ushort)DetectorMode.ISE_pH;
                    break;
                case DetectorTypes.UV_NewPF:
                    regValue = (ushort)DetectorMode.ADC;
                    break;
            }
            WriteRegister(channelIndex, Register.DetectorMode, regValue);
        }

        /// <summary>
        /// Returns zeros for an out-of-range channel. Otherwise it returns percentages computed
        /// from the last cached raw sample, without a new register read.
        /// </summary>
        public static void CalculateOutputs(int channelIndex, out double outputValueSample, out double outputValueReference)
        {
            outputValueSample = 0;
            outputValueReference = 0;

            DetectorInfo? g = GetDetectorInfo(channelIndex);
            if (g == null) { return; }

            g.CalculateOutputs(out outputValueSample, out outputValueReference);
        }

        /// <summary>
        /// Gains come from the method channel settings, with ANN entries replaced by the calibrated
        /// gains before formatting. The strings stay unchanged for an out-of-range or disabled
        /// channel.
        /// </summary>
        public static void GetOutputTexts(int channelIndex, ref string outputValueSample, ref string outputValueReference)
        {
            DetectorInfo? g = GetDetectorInfo(channelIndex);
            if (g == null) { return; }

            int sampleGain = 0;
            int referenceGain = 0;
            //Force additonal manual. gain settings to "RSTReader.DetectorGainSettings.ANN" and read out manual calibrated value for diagnostic display
            RSTMethodChannelDetectorSettings ch = OnlineActiveConfig.ConfigData.MethodChannels[channelIndex].DetectorSettings;
            sampleGain = (int)ch.SampleGain;
            if (ch.SampleGain == DetectorGainSettings.ANN)
            {
                sampleGain = OnlineActiveConfig.DetectorGainsConfig.GainDetectors[channelIndex].SampleGain;
            }

            referenceGain = (int)ch.ReferenceGain;
            if (ch.ReferenceGain == DetectorGainSettings.ANN)
            {
                referenceGain = OnlineActiveConfig.DetectorGainsConfig.GainDetectors[channelIndex].ReferenceGain;
            }

            g.GetOutputTexts(sampleGain, referenceGain, ref outputValueSample, ref outputValueReference);
        }


    }
}
