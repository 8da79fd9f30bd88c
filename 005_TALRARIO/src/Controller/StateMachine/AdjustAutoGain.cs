namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// This state is responsible to Auto adjust gain.
    /// </summary>
    internal class AdjustAutoGain : ACA3700StateBase
    {
        internal static event _OnAutoGainAdjustmentProcess OnAutoGainAdjustmentProcess;
        private const int MAX_GAIN = 8;
        private const int MIN_GAIN = 1;

        /// <summary>
        /// Duh! Ctor.
        /// </summary>
        /// <param name="stateMachine"></param>
        internal AdjustAutoGain(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            this.State = State.AdjustAutoGain;
            base.StateDisplayText = "AdjustAutoGain";
        }

        /// <summary>
        /// check if it's needed to wait for this state
        /// </summary>
        /// <returns></returns>
        internal override bool Prepare()
        {
            base.Prepare();
            return true;
        }

        /// <summary>
        /// Main Run() handler for this state which is calls every time in a loop.
        /// </summary>
        /// <returns></returns>
        internal override bool Run()
        {
            base.Run();

            if (OnAutoGainAdjustmentProcess != null)
            {
                OnAutoGainAdjustmentProcess(this, AutoGainStatus.Started, "");
            }

            bool channelGainAdjustPending = true;
            bool[] autoGainAdjusted = new bool[6];
            for (int i = 0; i < 6; i++)
            {
                autoGainAdjusted[i] = true;
            }

            // At most MAX_GAIN / 2 = 4 rounds are made. Each round changes a gain by at most one
            // step of the table below, then waits for the signal to settle.
            for (int noOfIteration = 0; noOfIteration < AdjustAutoGain.MAX_GAIN / 2; noOfIteration++)
            {                
                for (int i = 0; i < 6; i++)
                {                    
                    // Adjust the gain of all the detector, if possible
                    autoGainAdjusted[i] = AdjustGainToHardware(i);
                }

                // This flag is true only when every channel reports that no further change is
                // needed. It stays false after the last round if any channel is still changing,
                // and that is reported as a failure.
                channelGainAdjustPending = true;
                for (int i = 0; i < 6; i++)
                {
                    if (!autoGainAdjusted[i])
                    {
                        channelGainAdjustPending = false;
                        break;
                    }
                }

                if (channelGainAdjustPending)
                {
                    break;
                }
                else
                {
                    // Wait for the required time before evaluating next value again
                    Wait(SyviRix.ACA3700IniConfig.AutoGainWaitTime * 1000);
                }
            }

            if (OnAutoGainAdjustmentProcess != null)
            {
                string strMessage = "";
                AutoGainStatus status = AutoGainStatus.Running;
                // Lists the failing channels counted from 1, for example "1, 3".
                if (!channelGainAdjustPending)
                {
                    status = AutoGainStatus.Fail;
                    strMessage = SyviRix.LocalizedStrings.GetLocalizedString("MSG_UNABLE_TO_ADJUST_AUTO_GAIN");
                    int channelFailed = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        if (!autoGainAdjusted[i])
                        {
                            if(channelFailed > 0)
                            {
                                strMessage += ", ";
                            }
                            strMessage += (i + 1);

                            ++channelFailed;
                        }
                    }                    
                }

                OnAutoGainAdjustmentProcess(this, status, strMessage);
            }

            // Give delay to see "Unable to adjust auto gain. Please set manually." or "Auto Gain Completed" message
            Wait(5000);

            // Update UI with success message and inform that auto gain is completed
            if (OnAutoGainAdjustmentProcess != null)
            {
                OnAutoGainAdjustmentProcess(this, AutoGainStatus.Finished, "");
            }

            return true;
        }

        /// <summary>
        /// Go to ZeroBaseline State
        /// </summary>
        /// <returns></returns>
        internal override State Advance()
        {
            base.Advance();
            return State.ZeroBaseline;
        }

        /// <summary>
        /// Adjust Sample and Reference Gain values to the hardware
        /// </summary>
        /// <returns>true if both Sample and Reference gains are not to be adjusted</returns>
        /// <returns>false if either Sample or Reference gains need to be adjusted</returns>
        private bool AdjustGainToHardware(int chIndex)
        {
            bool bAdjustStartGain = true;
            bool bAdjustEndGain = true;
            var methodChannel = OnlineActiveConfig.ConfigData.MethodChannels[chIndex];
            var gainSettings = methodChannel.DetectorSettings;
            // Adjust the gain values only for enabled channels and when Photometric is the active detector
            if (!OnlineActiveConfig.ConfigData.MethodChannels[chIndex].Enabled ||
                methodChannel.DetectorType != RSTReader.DetectorTypes.Photometric)
            {
                // Disabled channels and non-photometric detectors count as done, so they never
                // hold up the loop.
                return true;
            }

            bool bSampleGainSettingChanged = (gainSettings.SampleGain == RSTReader.DetectorGainSettings.GainAuto);
            bool bReferenceGainSettingChanged = (gainSettings.ReferenceGain == RSTReader.DetectorGainSettings.GainAuto);
            // Adjust gain only if Sample or Reference Gain is set to Auto
            if (!bSampleGainSettingChanged && !bReferenceGainSettingChanged)
            {
                return true;
            }

            // Get Photometric sample gain value
            Gains detectorGains = OnlineActiveConfig.DetectorGainsConfig.GainDetectors[chIndex];
            int sampleGain = detectorGains.SampleGain;
            double dAvgDetOut = 0;
            int gainAdjustSample = 0;

            // Get Photometric reference gain value
            int referenceGain = detectorGains.ReferenceGain;
            double dAvgRefDetOut = 0;
            int gainAdjustReference = 0;

            // A stored gain outside 1 to 8 is treated as 1 before any adjustment.
            if (sampleGain < AdjustAutoGain.MIN_GAIN || sampleGain > AdjustAutoGain.MAX_GAIN)
            {
                sampleGain = AdjustAutoGain.MIN_GAIN;
            }
            
            if (referenceGain < AdjustAutoGain.MIN_GAIN || referenceGain > AdjustAutoGain.MAX_GAIN)
            {
                referenceGain = AdjustAutoGain.MIN_GAIN;
            }

            double dPrevMinSigVoltage = 0;
            double dPrevMaxSigVoltage = 0;            
            TALRARIO.Model.LORROLIO3700Detector.CalculateOutputs(chIndex, out dPrevMinSigVoltage, out dPrevMaxSigVoltage);
            if (bSampleGainSettingChanged)
            {
                dAvgDetOut = dPrevMinSigVoltage; // For sample gain to be adjusted, min_sig_voltage of sample needs to be used

                // Adjust the sample gain
                gainAdjustSample = GetAdjustmentToGains(dAvgDetOut);
                // A zero step means the output is already in the 45 to 90 band, so this gain is
                // finished.
                if (gainAdjustSample != 0)
                {
                    int newSampleGain = sampleGain + gainAdjustSample;
                    if (newSampleGain < AdjustAutoGain.MIN_GAIN)
                    {
                        newSampleGain = AdjustAutoGain.MIN_GAIN;
                        // When the gain is already at the limit and the step pushes past it, no
                        // further change is possible. That is reported as not done, and the
                        // channel is listed as failed.
                        if (sampleGain <= AdjustAutoGain.MIN_GAIN)
                        {
                            bAdjustStartGain = false;
                        }
                    }
                    else if (newSampleGain > AdjustAutoGain.MAX_GAIN)
                    {
                        newSampleGain = AdjustAutoGain.MAX_GAIN;
                        if (sampleGain >= AdjustAutoGain.MAX_GAIN)
                        {
                            bAdjustStartGain = false;
                        }
                    }

                    // After a change is made, this is set to false so the caller waits and
                    // measures again. Success needs a round where neither gain changes.
                    if (bAdjustStartGain)
                    {
                        sampleGain = newSampleGain;
                        
                        // Adjust the Sample Gain in the GUI
                        TALRARIO.Model.LORROLIO3700Detector.SetPhotometricSampleGain(chIndex, sampleGain);

                        // Save gains
                        detectorGains.SampleGain = sampleGain;
                        OnlineActiveConfig.SaveDetectorGainToFile();

                        // Gain has been adjusted. Prevent one more time of gain adjust.
                        bAdjustStartGain = false;
                    }
                }
            }

            if (bReferenceGainSettingChanged)
            {
                // The reference gain is judged from the maximum signal voltage, while the sample
                // gain uses the minimum.
                dAvgRefDetOut = dPrevMaxSigVoltage; // For reference gain to be adjusted, report max_sig_voltage of sample needs to be used

                // Adjust the reference gain
                gainAdjustReference = GetAdjustmentToGains(dAvgRefDetOut);
                if (gainAdjustReference != 0)
                {
                    int newReferenceGain = referenceGain + gainAdjustReference;
                    if (newReferenceGain < AdjustAutoGain.MIN_GAIN)
                    {
                        newReferenceGain = AdjustAutoGain.MIN_GAIN;
                        if (referenceGain <= AdjustAutoGain.MIN_GAIN)
                        {
                            bAdjustEndGain = false;
                        }
                    }
                    else if (newReferenceGain > AdjustAutoGain.MAX_GAIN)
                    {
                        newReferenceGain = AdjustAutoGain.MAX_GAIN;
                        if (referenceGain >= AdjustAutoGain.MAX_GAIN)
                        {
                            bAdjustEndGain = false;
                        }
                    }

                    if (bAdjustEndGain)
                    {
                        referenceGain = newReferenceGain;

                        // Adjust the reference Gain in the GUI
                        TALRARIO.Model.LORROLIO3700Detector.SetPhotometricReferenceGain(chIndex, referenceGain);

                        // Save gains
                        detectorGains.ReferenceGain = referenceGain;
                        OnlineActiveConfig.SaveDetectorGainToFile();

                        // Gain has been adjusted. Prevent one more time of gain adjust.
                        bAdjustEndGain = false;
                    }
                }
            }
            
            // True only when no change was made and none was blocked at a limit.
            return bAdjustStartGain && bAdjustEndGain;
        }       
        
        /// <summary>
        /// Calculate gain adjustment values for Sample and Reference
        /// </summary>
        /// <param name="currentDetectorOutput"></param>
        /// <returns></returns>
        private int GetAdjustmentToGains(double currentDetectorOutput)
        {
            //Based on the current Sample or Reference detector value, indicate whether to increase or decrease the gain value
            //--------------------------------------------------------------------------------------------
            if (currentDetectorOutput > 90.0)
            {
                return -1;
            }
            else if (currentDetectorOutput > 45.0)
            {
                return 0;
            }
            else if (currentDetectorOutput > 22.5)
            {
                return 1;
            }
            else if (currentDetectorOutput > 11.25)
            {
                return 2;
            }
            else if (currentDetectorOutput > 5.625)
            {
                return 3;
            }
            else if (currentDetectorOutput > 2.8125)
            {
                return 4;
            }
            else if (currentDetectorOutput > 1.4)
            {
                return 5;
            }
            else if (currentDetectorOutput <= 1.4)
            {
                return 6;
            }

            return 8;
        }
    }

}
