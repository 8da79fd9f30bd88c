using System;

namespace RSTReader
{
    /// <summary>
    /// Serializable section for one channel's valve settings. It is stored in the method file under
    /// a per-channel section name and holds the valve-enabled flag and the load time.
    /// </summary>
    [Serializable()]
    public class RSTMethodChannelValveSettings : RSTSection
    {
        #region ---------------- Constructor(s)/Destructor ------------

        /// <summary>
        /// The section name comes from the zero-based channel index, so channel 0 maps to the
        /// section "Channel_1".
        /// </summary>
        public RSTMethodChannelValveSettings(int channelIndex)
            : base(GetSectionName(channelIndex))
        {

        }




        /// <summary>
        /// Call this method to update section name, when the index of fills the change.
        /// </summary>
        /// <param name="channelIndex"></param>
        public void UpdateSectionName(int channelIndex)
        {
            // Only the name changes. The stored values stay as they are, so a section can move to
            // another channel without being reloaded.
            this.SectionName = GetSectionName(channelIndex);
        }




        /// <summary>
        /// Call this method to get a proper fill info section name from a given fill index 
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        static public string GetSectionName(int channelIndex)
        {
             // The file uses one-based channel numbers. Index 0 gives "[Method.Channel_1.Valve]"
             // and index 2 gives "[Method.Channel_3.Valve]".
             return ("[Method.Channel_" + (channelIndex + 1).ToString() + ".Valve]");
        }




        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public RSTMethodChannelValveSettings(RSTMethodChannelValveSettings src)
        {
            // All values come from the source through CopyFrom, including those copied by the base
            // class.
            this.CopyFrom(src);
        }
        


        /// <summary>
        ///  Serialization Constructor -New implementation of ISerializable(for .net3.5 Update)~s
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public RSTMethodChannelValveSettings(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            // These key strings must match the ones written in GetObjectData. A missing key makes
            // GetValue throw, so older streams without it cannot be read.
            this.IsValveEnabled = (bool)info.GetValue("IsValveEnabled", typeof(bool));
            this.LoadTime = (int)info.GetValue("LoadTime", typeof(int));
        }




        /// <summary>
        /// Defines how object will be encoded/decoded during are serialization Step 1: This API will be called by .NET farmework for encoding
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        override public void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            // The base writes its data first, matching the base(info, ctxt) call that reads it
            // back in the serialization constructor.
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("IsValveEnabled", this.IsValveEnabled);
            sInfo.AddValue("LoadTime", this.LoadTime);
        }

        #endregion

        #region ------------- Public Methods --------------


        /// <summary>
        /// Call this method to initialize the object with default values(when this section is not found in a certain input file the initialize method gets called)
        /// </summary>
        override public void Initialize()
        {
            base.Initialize();

            // These defaults apply when the section is absent from the input file: valve on and a
            // load time of 40.
            this.IsValveEnabled=true;
            this.LoadTime=40;
        }




        /// <summary>
        /// Call this method to copy from an another object
        /// </summary>
        public void CopyFrom(RSTMethodChannelValveSettings copyFrom)
        {
            // The base copies its own state first. Only then are the valve values taken from the
            // source.
            base.CopyFrom(copyFrom);

             this.IsValveEnabled=copyFrom.IsValveEnabled;
             this.LoadTime=copyFrom.LoadTime;

        }




        /// <summary>
        /// Call this method to exchange data to(direction is ToRST) or from(direction is FromRST) this object and the generic section.
        /// </summary>
        /// <param name="direction"></param>
        public override void ExchangeData(ExchangeDirection direction)
        {
            // Each name passed here is a property name. It must match the property exactly for the
            // base to move the value between this object and the generic section.
            base.ExchangeData(direction);

            
            this.ExchangeData(direction, "IsValveEnabled");
            this.ExchangeData(direction, "LoadTime");
            
        }

        #endregion


        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public bool IsValveEnabled
        {
            get { return m_bIsValveEnabled; }
            set
            {
                // The event is raised only on a real change, so assigning the same value, as
                // Initialize or CopyFrom may do, stays silent.
                if (m_bIsValveEnabled != value)
                {
                       m_bIsValveEnabled = value;
                       OnPropertyChanged("IsValveEnabled");
                }
            }
        }



        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public int LoadTime
        {
            get { return m_loadTime; }
            set
            {
                if (m_loadTime != value)
                {
                    m_loadTime = value;
                    OnPropertyChanged("LoadTime");
                }
            }
        }


        
        #region ---------------- Variables -------------
        bool m_bIsValveEnabled;
        int m_loadTime;
        #endregion


        #region --------------------Protected Methods( .NET framework equivalent for Destructor) ------------------------

        /// <summary>
        /// No resources of its own are held here. Disposal is left entirely to the base.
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
