using System;

namespace RSTReader
{
    /// <summary>
    /// Serializable section for one channel's cartridge settings: the cycle duration and the
    /// methodology text.
    /// </summary>
    [Serializable()]
    public class RSTMethodChannelCartridgeSettings : RSTSection
    {
        #region ---------------- Constructor(s)/Destructor ------------

        /// <summary>
        /// The section name is built from the zero-based channel index, so index 0 names
        /// "Channel_1".
        /// </summary>
        public RSTMethodChannelCartridgeSettings(int channelIndex)
            : base(GetSectionName(channelIndex))
        {

        }




        /// <summary>
        /// Call this method to update section name, when the index of fills the change.
        /// </summary>
        /// <param name="channelIndex"></param>
        public void UpdateSectionName(int channelIndex)
        {
            // Renames the section for a new channel index. The stored values are kept as they are.
            this.SectionName = GetSectionName(channelIndex);
        }




        /// <summary>
        /// Call this method to get a proper fill info section name from a given fill index 
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        static public string GetSectionName(int channelIndex)
        {
            // The index is one-based in the file. Index 1 gives "[Method.Channel_2.Cartridge]".
            return ("[Method.Channel_" + (channelIndex + 1).ToString() + ".Cartridge]");
        }




        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public RSTMethodChannelCartridgeSettings(RSTMethodChannelCartridgeSettings src)
        {
            // Copies every value, both base and derived, from the source through CopyFrom.
            this.CopyFrom(src);
        }



        /// <summary>
        ///  Serialization Constructor -New implementation of ISerializable(for .net3.5 Update)~s
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public RSTMethodChannelCartridgeSettings(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            // The keys must match GetObjectData exactly. Methodology is a string and may come back
            // as null if null was stored.
            this.CycleDuration = (int)info.GetValue("CycleDuration", typeof(int));
            this.Methodology = (string)info.GetValue("Methodology", typeof(string));

        }




        /// <summary>
        /// Defines how object will be encoded/decoded during are serialization Step 1: This API will be called by .NET farmework for encoding
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        override public void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            // The base data is written first, mirroring the order the constructor reads it in.
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("CycleDuration", this.CycleDuration);
            sInfo.AddValue("Methodology",this.Methodology);

        }

        #endregion

        #region ------------- Public Methods --------------


        /// <summary>
        /// Call this method to initialize the object with default values(when this section is not found in a certain input file the initialize method gets called)
        /// </summary>
        override public void Initialize()
        {
            base.Initialize();

            // These defaults are used when the section is missing from the file: a cycle duration
            // of 40 and a fixed methodology text.
            this.CycleDuration= 40;
            this.Methodology="EPA 3247.1 2009";
        }




        /// <summary>
        /// Call this method to copy from an another object
        /// </summary>
        public void CopyFrom(RSTMethodChannelCartridgeSettings copyFrom)
        {
            // The base state is copied before the cartridge values.
            base.CopyFrom(copyFrom);

            this.CycleDuration = copyFrom.CycleDuration;
            this.Methodology = copyFrom.Methodology;


        }




        /// <summary>
        /// Call this method to exchange data to(direction is ToRST) or from(direction is FromRST) this object and the generic section.
        /// </summary>
        /// <param name="direction"></param>
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            // The names must equal the property names so the base can find and exchange them with
            // the generic section.
            this.ExchangeData(direction, "CycleDuration");
            this.ExchangeData(direction, "Methodology");
           

        }

        #endregion


        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public int CycleDuration
        {
            get { return m_nCycleDuration; }
            set
            {
                if (m_nCycleDuration != value)
                {
                    m_nCycleDuration = value;
                    OnPropertyChanged("CycleDuration");
                }
            }
        }



        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public string Methodology
        {
            get { return m_strMethodology; }
            set
            {
                // Strings compare by value here, so setting equal text raises no change
                // notification.
                if (m_strMethodology != value)
                {
                    m_strMethodology = value;
                    OnPropertyChanged("Methodology");
                }
            }
        }


        #region ---------------- Variables -------------
       
        int m_nCycleDuration;
        string m_strMethodology;

        #endregion


        #region --------------------Protected Methods( .NET framework equivalent for Destructor) ------------------------

        /// <summary>
        /// No extra resources are held. Disposal is passed straight to the base.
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
