using System;

namespace RSTReader
{
    /// <summary>
    /// Serializable section for one channel's heater settings: the enable flag, the set point, and
    /// whether the heater turns off after a run.
    /// </summary>
    [Serializable()]
    public class RSTMethodChannelHeaterSettings : RSTSection
    {
        #region ---------------- Constructor(s)/Destructor ------------

        /// <summary>
        /// The section name is derived from the zero-based channel index, so index 0 names
        /// "Channel_1".
        /// </summary>
        public RSTMethodChannelHeaterSettings(int channelIndex)
            : base(GetSectionName(channelIndex))
        {

        }




        /// <summary>
        /// Call this method to update section name, when the index of fills the change.
        /// </summary>
        /// <param name="channelIndex"></param>
        public void UpdateSectionName(int channelIndex)
        {
            // Renames the section for a new channel index and keeps the values.
            this.SectionName = GetSectionName(channelIndex);
        }




        /// <summary>
        /// Call this method to get a proper fill info section name from a given fill index 
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        static public string GetSectionName(int channelIndex)
        {
            // Index 0 gives "[Method.Channel_1.Heater]". File channel numbers are one-based.
            return ("[Method.Channel_" + (channelIndex + 1).ToString() + ".Heater]");
        }




        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public RSTMethodChannelHeaterSettings(RSTMethodChannelHeaterSettings src)
        {
            // Every value, including those in the base, is copied from the source through
            // CopyFrom.
            this.CopyFrom(src);
        }



        /// <summary>
        ///  Serialization Constructor -New implementation of ISerializable(for .net3.5 Update)~s
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public RSTMethodChannelHeaterSettings(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            this.IsHeaterEnable = (bool)info.GetValue("IsHeaterEnable", typeof(bool));
            this.HeaterSetPoint = (double)info.GetValue("HeaterSetPoint", typeof(double));
            // The property TurnOFFHeaterAfterRun is stored under the serialization key
            // "TurnOnOffHeaterAfterRun". The key must stay in step with GetObjectData, or reading
            // throws.
            this.TurnOFFHeaterAfterRun = (bool)info.GetValue("TurnOnOffHeaterAfterRun", typeof(bool));
        }




        /// <summary>
        /// Defines how object will be encoded/decoded during are serialization Step 1: This API will be called by .NET farmework for encoding
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        override public void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            // The base data is written first, in the same order the constructor reads it.
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("IsHeaterEnable", this.IsHeaterEnable);
            sInfo.AddValue("HeaterSetPoint", this.HeaterSetPoint);
            // Written under "TurnOnOffHeaterAfterRun", the key the serialization constructor
            // reads.
            sInfo.AddValue("TurnOnOffHeaterAfterRun", this.TurnOFFHeaterAfterRun);
        }

        #endregion

        #region ------------- Public Methods --------------


        /// <summary>
        /// Call this method to initialize the object with default values(when this section is not found in a certain input file the initialize method gets called)
        /// </summary>
        override public void Initialize()
        {
            base.Initialize();

            // These defaults apply when the section is missing from the file: heater on, set point
            // 40.0 and off after the run.
            this.IsHeaterEnable=true;
            HeaterSetPoint=40.0;
            TurnOFFHeaterAfterRun=true;
        }




        /// <summary>
        /// Call this method to copy from an another object
        /// </summary>
        public void CopyFrom(RSTMethodChannelHeaterSettings copyFrom)
        {
            // The base state is copied before the heater values.
            base.CopyFrom(copyFrom);

             this.IsHeaterEnable = copyFrom.IsHeaterEnable;
             this.HeaterSetPoint = copyFrom.HeaterSetPoint;
             this.TurnOFFHeaterAfterRun = copyFrom.TurnOFFHeaterAfterRun;	


        }




        /// <summary>
        /// Call this method to exchange data to(direction is ToRST) or from(direction is FromRST) this object and the generic section.
        /// </summary>
        /// <param name="direction"></param>
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            
            this.ExchangeData(direction, "IsHeaterEnable");
            this.ExchangeData(direction, "HeaterSetPoint");
            // The generic section uses the property name "TurnOFFHeaterAfterRun", not the
            // serialization key. The two name sets are independent.
            this.ExchangeData(direction, "TurnOFFHeaterAfterRun");
        }

        #endregion


        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public bool IsHeaterEnable
        {
            get { return m_bIsHeaterEnable; }
            set
            {
                if (m_bIsHeaterEnable != value)
                {
                       m_bIsHeaterEnable = value;
                       OnPropertyChanged("IsHeaterEnable");
                }
            }
        }



        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public double HeaterSetPoint
        {
            get { return m_dHeaterSetPoint; }
            set
            {
                // The set point is compared exactly as a double, so any tiny difference counts as
                // a change and raises the event.
                if (m_dHeaterSetPoint != value)
                {
                    m_dHeaterSetPoint = value;
                    OnPropertyChanged("HeaterSetPoint");
                }
            }
        }



        public bool TurnOFFHeaterAfterRun
        {
            get { return m_bTurnOFFHeaterAfterRun; }
            set
            {
                // Assigns the value every time, with no equality check and no OnPropertyChanged
                // call.
                m_bTurnOFFHeaterAfterRun = value;
            }
        }
       
        #region ---------------- Variables -------------
        bool m_bIsHeaterEnable;
        bool m_bTurnOFFHeaterAfterRun;
        double m_dHeaterSetPoint;

        #endregion


        #region --------------------Protected Methods( .NET framework equivalent for Destructor) ------------------------

        /// <summary>
        /// Holds nothing extra to release. Disposal is handled by the base.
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
