using RSTReader;
using System;
using System.Runtime.Serialization;
using CommonUtils;

namespace PeakIntegrater
{
    [Serializable()]
    public class ChannelPeakSettings : RSTMethodPeakSettings
    {
        public ChannelPeakSettings() { }
        /// <summary>
        /// Passes the index to the base so each settings object knows which of the six channels it
        /// belongs to.
        /// </summary>
        public ChannelPeakSettings(int channelIndex) : base(channelIndex) { }
        public ChannelPeakSettings(ChannelPeakSettings copyFrom) : base(copyFrom) { }
        public ChannelPeakSettings(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
        }

    }
    
    /// <summary>
    /// Manual is the zero value, so it is the default of an unset field.
    /// </summary>
    public enum Marking
    {
        Manual = 0,
        Automatic,
        AutoLCR,
        Back,
        GC
    }

    public enum PeakEndCriteria
    {
        None = 0,
        ReturnToBaseline,
        D1V,
    }

    [Serializable()]
    public class PeakSettings : OIC3700Data
    {
        #region Properties

        /// <summary>
        /// The channel-specific peak integration settings.  RST uses 6 "channels"
        /// to define channel-specific measurement settings, including peak integration settings.  
        /// Each channel can be associated with a single wavelength or a wavelength/reference wavelength pair.
        /// Every RSTMethodPeakSettings parameter of type ChPeakSettings will contain an array of six 
        /// ChannelPeakSettings objects, one for each configurable channel.  Each ChannelPeakSettings object contains 
        /// the peak integration settings for its corresponding channel.  
        /// Thus, ChPeakSettings[0] defines the peak integration settings for the wavelength defined by WL[0] and 
        /// the reference wavelength defined by WLREF[0].
        /// </summary>
        public ChannelPeakSettings[] ChPeakSettings
        {
            get { return m_channelPeakSettings; }
            set { m_channelPeakSettings = value; }
        }

        /// <summary>
        /// Sized for six channels so index i lines up with WL[i] and WLREF[i]. The setter can swap
        /// in an array of any length or null, and nothing here checks it.
        /// </summary>
        private ChannelPeakSettings[] m_channelPeakSettings = new ChannelPeakSettings[6];

        #endregion
        #region Constructor

        public PeakSettings()
        {
            Initialize();
        }

        /// <summary>
        /// Builds a fresh settings object for each of the six slots, dropping any earlier ones, so
        /// every channel starts from its defaults.
        /// </summary>
        public override void Initialize()
        {
            //Initialize the channel peak settings to their defaults
            for (int i = 0; i < 6; i++)
            {
                m_channelPeakSettings[i] = new ChannelPeakSettings(i);
            }
        }

        #endregion
        #region Serialization

        public PeakSettings(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // Replaces the six-element array from the field initializer with the stored array, so
            // its length and contents come from the saved method.
            ChPeakSettings = (ChannelPeakSettings[])info.GetValue("ChPeakSettings", typeof(ChannelPeakSettings[]));
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            //Have to serialize the peak settings manually
            sInfo.AddValue("ChPeakSettings", ChPeakSettings);
        }

        #endregion
    }
}
