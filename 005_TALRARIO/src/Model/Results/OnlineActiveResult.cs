using System;
using System.Collections.Generic;

using TALRARIO.Controller;

using FileDbHandler;

using RSTReader;

namespace TALRARIO.Model.Results
{
    /// <summary>
    /// Singleton class encapsulating active on-line result data.
    /// </summary>
    public class OnlineActiveResult : ActiveResultBase
    {
        // singleton instance
        private static OnlineActiveResult m_instance = null;

        /// <summary>
        /// Destructor.
        /// </summary>
        ~OnlineActiveResult()
        {
            // Passes false so finalization never touches the static instance.
            Dispose(false);
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="OnlineActiveResult"/> class from being created. 
        /// Initializes the singleton.
        /// </summary>
        private OnlineActiveResult()
            : base(OnlineCalibrationHandler.Instance)
        {
        }

        /// <summary>
        /// Gets or sets the instance.
        /// </summary>
        public static OnlineActiveResult Instance
        {
            get { return m_instance; }
            set { m_instance = value; }
        }

        /// <summary>
        /// Initializes the <see cref="OnlineActiveResult"/> class. 
        /// Setting up appropriate filename here.
        /// </summary>
        static OnlineActiveResult()
        {
            m_instance = new OnlineActiveResult();
            m_instance.ResultFileName = "UnnamedResultFile";
        }

        /// <summary>
        /// Set the gains to the current method, if they are not already set in the calibration files.
        /// </summary>
        /// <param name="configData">ACA3700 configuration data.</param>
        public override void SetConfigToRST(ACA3700Config configData)
        {
            // Runs first, so the OFF checks below see whatever gains the base call leaves in the
            // method channels.
            base.SetConfigToRST(configData);

            List<RSTMethodChannel> MethodChannels = RSTData.m_Method.MethodChannels;
            for (int i = 0; i < MethodChannels.Count; i++)
            {
                RSTMethodChannel Channel = MethodChannels[i];

                if (Channel.Enabled)
                {
                    // Only gains still OFF are filled in, so gains already set are kept.
                    if (Channel.DetectorSettings.SampleGain == DetectorGainSettings.OFF)
                    {
                        try
                        {
                            // Channel i reads GainDetectors[i], so both lists must share channel
                            // order. An index past the end of GainDetectors also lands in this
                            // catch and is only logged.
                            Channel.DetectorSettings.SampleGain = (DetectorGainSettings)OnlineActiveConfig.DetectorGainsConfig.GainDetectors[i].SampleGain;
                        }
                        catch (Exception e)
                        {
                            DebugLog.Add("Error: Failed to convert sample gain value to enum (Ch" + i.ToString() + "). Desc - " + e.Message);
                        }
                    }

                    // Only flame ionization channels take a reference gain from the configuration.
                    if (Channel.DetectorType == DetectorTypes.FlameIonization &&
                        Channel.DetectorSettings.ReferenceGain == DetectorGainSettings.OFF)
                    {
                        try
                        {
                            Channel.DetectorSettings.ReferenceGain = (DetectorGainSettings)OnlineActiveConfig.DetectorGainsConfig.GainDetectors[i].ReferenceGain;
                        }
                        catch (Exception e)
                        {
                            DebugLog.Add("Error: Failed to convert reference gain value to enum (Ch" + i.ToString() + "). Desc - " + e.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="Disposing"></param>
        protected override void Dispose(bool Disposing)
        {
            if (IsDisposed == false)
            {
                if (Disposing == true)
                {
                    // After disposal, Instance returns null until it is set again.
                    if (m_instance != null)
                    {
                        // Clearing the static field before disposing means a re-entrant call finds
                        // null, and this instance never disposes itself a second time.
                        OnlineActiveResult instance = m_instance;
                        m_instance = null;
                        if (instance != this)
                        {
                            instance.Dispose();
                        }
                    }
                }
            }

            base.Dispose(Disposing);
        }
    }
}
