using System;


namespace RSTReader
{
    /// <summary>
    /// Serializable section for one channel's detector: the sample and reference gains, the cell
    /// potential and the source intensity.
    /// </summary>
    [Serializable()]
    public class RSTMethodChannelDetectorSettings : RSTSection
    {
        #region ---------------- Constructor(s)/Destructor ------------

        /// <summary>
        /// The section name is built from the zero-based channel index, so index 0 names
        /// "Channel_1".
        /// </summary>
        public RSTMethodChannelDetectorSettings(int channelIndex)
            : base(GetSectionName(channelIndex))
        {

        }




        /// <summary>
        /// Call this method to update section name, when the index of fills the change.
        /// </summary>
        /// <param name="channelIndex"></param>
        public void UpdateSectionName(int channelIndex)
        {
            // Renames the section for a new channel index and leaves the values untouched.
            this.SectionName = GetSectionName(channelIndex);
        }




        /// <summary>
        /// Call this method to get a proper fill info section name from a given fill index 
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        static public string GetSectionName(int channelIndex)
        {
            // Index 3 gives "[Method.Channel_4.Detector]". Channel numbers are one-based in the
            // file.
            return ("[Method.Channel_" + (channelIndex + 1).ToString() + ".Detector]");
        }




        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public RSTMethodChannelDetectorSettings(RSTMethodChannelDetectorSettings src)
        {
            // Copies every value, base included, from the source through CopyFrom.
            this.CopyFrom(src);
        }



        /// <summary>
        ///  Serialization Constructor -New implementation of ISerializable(for .net3.5 Update)~s
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public RSTMethodChannelDetectorSettings(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            // The gains are stored in the serialization stream as typed DetectorGainSettings
            // values, not as the strings used in the generic section.
            this.SampleGain = (DetectorGainSettings)info.GetValue("SampleGain", typeof(DetectorGainSettings));
            this.ReferenceGain = (DetectorGainSettings)info.GetValue("ReferenceGain", typeof(DetectorGainSettings));
            this.CellPotential = (double)info.GetValue("CellPotential", typeof(double));
            this.SourceIntensity =(int)info.GetValue("SourceIntensity", typeof(int));
        }




        /// <summary>
        /// Defines how object will be encoded/decoded during are serialization Step 1: This API will be called by .NET farmework for encoding
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        override public void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            // The base data is written first, in the order the serialization constructor reads it.
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("SampleGain", this.SampleGain);
            sInfo.AddValue("ReferenceGain", this.ReferenceGain);
            sInfo.AddValue("CellPotential", this.CellPotential);
            sInfo.AddValue("SourceIntensity", this.SourceIntensity);
        }

        #endregion

        #region ------------- Public Methods --------------


        /// <summary>
        /// Call this method to initialize the object with default values(when this section is not found in a certain input file the initialize method gets called)
        /// </summary>
        override public void Initialize()
        {
            base.Initialize();

            // When the section is missing from the file, both gains default to Gain1, the cell
            // potential to 0.0 and the source intensity to 90.
            this.SampleGain = DetectorGainSettings.Gain1;
            this.ReferenceGain = DetectorGainSettings.Gain1;
            this.CellPotential = 0.0;
            this.SourceIntensity = 90;
        }




        /// <summary>
        /// Call this method to copy from an another object
        /// </summary>
        public void CopyFrom(RSTMethodChannelDetectorSettings copyFrom)
        {
            // The base state is copied before the detector values.
            base.CopyFrom(copyFrom);

            this.SampleGain = copyFrom.SampleGain;
            this.ReferenceGain = copyFrom.ReferenceGain;
            this.CellPotential=copyFrom.CellPotential;
            this.SourceIntensity = copyFrom.SourceIntensity;

        }




        /// <summary>
        /// Call this method to exchange data to(direction is ToRST) or from(direction is FromRST) this object and the generic section.
        /// </summary>
        /// <param name="direction"></param>
        public override void ExchangeData(ExchangeDirection direction)
        {
            // The numeric values go through the generic name-based exchange. The gain enums are
            // handled by hand below as strings.
            base.ExchangeData(direction);

            //export data to STAR Import drivers(remember we need to convert Strongly typed information to strings)
            this.ExchangeData(direction, "CellPotential");
            this.ExchangeData(direction, "SourceIntensity");
           
            string strExport;

            // On writing, each gain is turned into text through Enums.ToString before it is stored
            // in the section.
            if (direction == ExchangeDirection.ToRST)
            {
                strExport = "";
                strExport = Enums.ToString(SampleGain);
                SetValue("SampleGain", (object)strExport);

                strExport = Enums.ToString(ReferenceGain);
                SetValue("ReferenceGain", (object)strExport);

            }
            //Get data from the STAR Wizard Drivers
            else
            {
                // On reading, the stored text is parsed back through Enums.ToDetectorGainSettings.
                // Keys and text must round-trip with the ToRST branch.
                string strImport = "";
                strImport = (string)GetValue("SampleGain", typeof(string));
                SampleGain = Enums.ToDetectorGainSettings(strImport);

                strImport = (string)GetValue("ReferenceGain", typeof(string));
                ReferenceGain = Enums.ToDetectorGainSettings(strImport);
            }
        }

        #endregion


        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public DetectorGainSettings SampleGain
        {
            get { return m_eSampleGain; }
            set
            {
                // The event is raised only when the gain actually changes.
                if (m_eSampleGain != value)
                {
                    m_eSampleGain = value;
                    OnPropertyChanged("SampleGain");
                }
            }
        }



        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public DetectorGainSettings ReferenceGain
        {
            get { return m_eReferenceGain; }
            set
            {
                if (m_eReferenceGain != value)
                {
                    m_eReferenceGain = value;
                    OnPropertyChanged("ReferenceGain");
                }
            }
        }



        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public double CellPotential
        {
            get { return m_dCellPotential; }
            set
            {
                // The cell potential is compared exactly as a double, so any difference at all
                // raises the event.
                if (m_dCellPotential != value)
                {
                    m_dCellPotential = value;
                    OnPropertyChanged("CellPotential");
                }
            }
        }



        /// <summary>
        /// A property notifies us when the data has changed
        /// </summary>
        public int SourceIntensity
        {
            get { return m_sourceIntensity; }
            set
            {
                if (m_sourceIntensity != value)
                {
                    m_sourceIntensity = value;
                    OnPropertyChanged("SourceIntensity");
                }
            }
        }
       
        #region ---------------- Variables -------------
        DetectorGainSettings m_eSampleGain;
        DetectorGainSettings m_eReferenceGain;
        double m_dCellPotential;
        Int32 m_sourceIntensity;
        #endregion


        #region --------------------Protected Methods( .NET framework equivalent for Destructor) ------------------------

        /// <summary>
        /// No extra resources are held. Disposal is left to the base.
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
