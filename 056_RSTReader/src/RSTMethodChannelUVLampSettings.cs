using System;

namespace RSTReader
{
    /// <summary>
    /// Serializable section for one channel's UV lamp: the enable flag and whether the lamp is
    /// switched off at the end.
    /// </summary>
    [Serializable()]
    public class RSTMethodChannelUVLampSettings : RSTSection
    {
        #region ---------------- Constructor(s)/Destructor ------------

        /// <summary>
        /// The section name is taken from the zero-based channel index, so index 0 names
        /// "Channel_1".
        /// </summary>
        public RSTMethodChannelUVLampSettings(int channelIndex)
            : base(GetSectionName(channelIndex))
        {

        }




        /// <summary>
        /// Call this method to update section name, when the index of fills the change.
        /// </summary>
        /// <param name="channelIndex"></param>
        public void UpdateSectionName(int channelIndex)
        {
            // Renames the section for another channel index while keeping its values.
            this.SectionName = GetSectionName(channelIndex);
        }




        /// <summary>
        /// Call this method to get a proper fill info section name from a given fill index 
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        static public string GetSectionName(int channelIndex)
        {
            // Index 0 gives "[Method.Channel_1.UVLamp]". Channels are one-based in the file.
            return ("[Method.Channel_" + (channelIndex + 1).ToString() + ".UVLamp]");
        }




        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public RSTMethodChannelUVLampSettings(RSTMethodChannelUVLampSettings src)
        {
            // Copies every value, base included, from the source through CopyFrom.
            this.CopyFrom(src);
        }



        /// <summary>
        ///  Serialization Constructor -New implementation of ISerializable(for .net3.5 Update)~s
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public RSTMethodChannelUVLampSettings(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            // The keys must match those written in GetObjectData. A missing key throws during
            // deserialization.
            this.IsUVLampEnable = (bool)info.GetValue("IsUVLampEnable", typeof(bool));
            this.IsUVLampOffAtEnd = (bool)info.GetValue("IsUVLampOffAtEnd", typeof(bool));

        }




        /// <summary>
        /// Defines how object will be encoded/decoded during are serialization Step 1: This API will be called by .NET farmework for encoding
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        override public void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            // The base data is written before the lamp values, matching the read order.
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("IsUVLampEnable", this.IsUVLampEnable);
            sInfo.AddValue("IsUVLampOffAtEnd",this.IsUVLampOffAtEnd);

        }

        #endregion

        #region ------------- Public Methods --------------


        /// <summary>
        /// Call this method to initialize the object with default values(when this section is not found in a certain input file the initialize method gets called)
        /// </summary>
        override public void Initialize()
        {
            base.Initialize();

            // When the section is missing from the file, the lamp defaults to enabled and switched
            // off at the end.
            this.IsUVLampEnable = true;
            this.IsUVLampOffAtEnd = true;
        }




        /// <summary>
        /// Call this method to copy from an another object
        /// </summary>
        public void CopyFrom(RSTMethodChannelUVLampSettings copyFrom)
        {
            // The base state is copied first, then the lamp flags.
            base.CopyFrom(copyFrom);

            this.IsUVLampEnable = copyFrom.IsUVLampEnable;
            this.IsUVLampOffAtEnd = copyFrom.IsUVLampOffAtEnd;

        }




        /// <summary>
        /// Call this method to exchange data to(direction is ToRST) or from(direction is FromRST) this object and the generic section.
        /// </summary>
        /// <param name="direction"></param>
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);


            // The two properties are exchanged independently of each other, so their order here
            // has no effect. Each name must match its property.
            this.ExchangeData(direction, "IsUVLampOffAtEnd");
            this.ExchangeData(direction, "IsUVLampEnable");


        }

        #endregion


        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public bool IsUVLampOffAtEnd
        {
            get { return m_bIsUVLampOffAtEnd; }
            set
            {
                if (m_bIsUVLampOffAtEnd != value)
                {
                    m_bIsUVLampOffAtEnd = value;
                    OnPropertyChanged("IsUVLampOffAtEnd");
                }
            }
        }



        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public bool IsUVLampEnable
        {
            get { return m_bIsUVLampEnable; }
            set
            {
                if (m_bIsUVLampEnable != value)
                {
                    m_bIsUVLampEnable = value;
                    OnPropertyChanged("IsUVLampEnable");
                }
            }
        }
       
        #region ---------------- Variables -------------
        bool m_bIsUVLampEnable;
        bool m_bIsUVLampOffAtEnd;
        #endregion


        #region --------------------Protected Methods( .NET framework equivalent for Destructor) ------------------------

        /// <summary>
        /// No extra resources are held. Only the base disposal runs.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                // Destructor code

            }
            base.Dispose(Disposing);
        }

        #endregion

    }
}
