using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CommonUtils;
using FileDbHandler;
using SyviRix;


namespace RSTReader
{
    /// <summary>
    /// Contains setting related to Quality Control parameters
    /// </summary>
    [Serializable]
    public class RSTMethodQualityControl : RSTSection
    {       
        #region private vars

        //Check box to enable checking of over range samples
        private bool m_EnableOverRangeSample = true;

        //Action in case of over range samples
        private QCSetActions m_OverRangeSampleAction;

        //Method Detection Level value
        private float m_mdlValue = 1;
        
        //Method Detection Level enable
        private bool m_EnableMDL = false;

        //Tolerence value in case of MDL is enabled. If non-zero then 
        //below MDL values will be treated as zero
        private float m_RSETolValue = 1;

        //Number of rows in the quality control section
        private int m_nRows;

        //Quality control rows in the quality control section
        public List<QualityControlRow> m_lstQCRow = new List<QualityControlRow>();

        #endregion
        //CTOR: Passes the name of the section to the base class
        public RSTMethodQualityControl(int channelIndex)
            : base(GetSectionName(channelIndex))
        {}

        //CTOR: Copy CTOR. Copies contents of another RSTMethodQualityControl object 
        public RSTMethodQualityControl(RSTMethodQualityControl src)
            : base(src)
        {}
        //CTOR: Serialization CTOR. Gets executed when this object is created on stream of byte
        public RSTMethodQualityControl(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            this.EnableOverRangeSample = (bool)info.GetValue("EnableOverRangeSample", typeof(bool));
            this.OverRangeSampleAction = (QCSetActions)info.GetValue("OverRangeSampleAction", typeof(QCSetActions));
            // The three MDL values sit in their own try block so a stream that lacks them still
            // loads; on any failure MDL is turned off and both values fall back to 1.0.
            try
            {
                this.EnableMDL = (bool)info.GetValue("EnableMDL", typeof(bool));
                this.MDLValue = (float)info.GetValue("MDLValue", typeof(float));
                this.RSETolValue = (float)info.GetValue("RSETolValue", typeof(float));
            }
            catch
            {
                // This fallback also replaces an EnableMDL or MDLValue that was read before a
                // later key failed.
                this.EnableMDL = false;
                this.MDLValue = this.RSETolValue = 1.0f;
            }

            // NumberOfRows and QCRows are read separately, so nothing here checks that the count
            // matches the list length.
            this.NumberOfRows = (int)info.GetValue("NumberOfRows", typeof(int));
            this.QCRows = (List<QualityControlRow>)info.GetValue("QCRows", typeof(List<QualityControlRow>));
        }

        //Internal class override
        //See the base class for more details
        public override void Initialize()
        {
            // MDLValue and RSETolValue are left as they are; only the MDL enable flag is reset.
            this.EnableOverRangeSample = true;
            this.OverRangeSampleAction = QCSetActions.FlagAndContinue;
            this.EnableMDL = false;

            //Clear the quality control rows
            this.m_nRows = 0;
            this.QCRows.Clear();
        }

        //Change the section name
        public void UpdateSectionName(int channelIndex)
        {
            this.SectionName = GetSectionName(channelIndex);
        }

        //Return the section name
        public static string GetSectionName(int channelIndex)
        {
            // The channel index is 0 based but the section name is 1 based, for example index 0
            // gives "[Method.Channel_1.QualityControls]".
            return "[Method.Channel_" + (channelIndex + 1) + ".QualityControls]";
        }

        //Internal class override
        //See the base class for more details
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            // The base data is written first, matching the serialization constructor, which lets
            // the base read its own values before this class reads its keys.
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("EnableOverRangeSample", this.EnableOverRangeSample);
            sInfo.AddValue("OverRangeSampleAction", this.OverRangeSampleAction);
            sInfo.AddValue("EnableMDL", this.EnableMDL);
            sInfo.AddValue("MDLValue", this.MDLValue);
            sInfo.AddValue("RSETolValue", this.RSETolValue);

            sInfo.AddValue("NumberOfRows", this.NumberOfRows);
            sInfo.AddValue("QCRows", this.QCRows);
        }

        //Copies the data from another RSTMethodQualityControl object
        //to the current object by calling the CopyFrom method of the
        //base class. 
        public new void CopyFrom(RSTMethodQualityControl src)
        {
            base.CopyFrom(src);

            // Every property is assigned through its setter, so each value that differs raises its
            // own change notification.
            this.EnableOverRangeSample = src.EnableOverRangeSample;
            this.OverRangeSampleAction = src.OverRangeSampleAction;
            this.EnableMDL = src.EnableMDL;
            this.MDLValue = src.MDLValue;
            this.RSETolValue = src.RSETolValue;

            // The count is copied as a value; the loop below then rebuilds the list from
            // src.QCRows, so the two can differ if they differed in src.
            this.NumberOfRows = src.NumberOfRows;

            //Clear the existing rows
            CommonUtils.GenUtil.ClearList<QualityControlRow>(this.QCRows);

            //Add QC rows from another object
            for (int row = 0; row < src.QCRows.Count; row++)
            {
                // Each row is deep copied through the row copy constructor, so editing a copied
                // row never changes src.
                this.QCRows.Add(new QualityControlRow(src.QCRows[row]));
            }
        }

        //Internal class override
        //See the base class for more details
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            // The over range action is stored in the file as English text, not as the enum number,
            // so it is converted in both directions below.
            ExchangeData(direction, "EnableOverRangeSample");
            //Since the qc set action values are as below:
            //                      RST value             Action Value
            //                      Flag & Continue         0
            //                      Stop Run                1
            //Convert the value before setting into RST/Reading from RST
            if (direction == ExchangeDirection.FromRST)
            {
                string sRSTValue = "";
                sRSTValue = (string)GetValue("OverRangeSampleAction", typeof(string));
                // A missing key reads as null and falls back to FlagAndContinue instead of failing
                // the whole section.
                this.OverRangeSampleAction = sRSTValue == null ? QCSetActions.FlagAndContinue : Enums.ToQCSetAction(sRSTValue);
            }
            else
            {
                // Writes the same text that Enums.ToQCSetAction reads back, so a value saved here
                // loads back to the same action.
                string sRSTValue = this.GetEnglishStringForActionOverRange(this.OverRangeSampleAction);
                SetValue("OverRangeSampleAction", (object)sRSTValue);
            }

            //First read nRows value so that later this variable is used
            //to read number of QualityControl rows
            ExchangeData(direction, "NumberOfRows");
            // On read, the old rows are disposed and removed so the rows loaded from the file are
            // not appended after stale ones.
            if (direction == ExchangeDirection.FromRST)
            {
                //First clear the current rows if any
                //Dispose the QualityControlRow objects first then clear the list
                for (int row = 0; row < this.QCRows.Count; row++)
                {
                    this.QCRows[row].Dispose();
                }

                //Clear the existing rows
                this.QCRows.Clear();
            }

            ExchangeData(direction, "EnableMDL");
            ExchangeData(direction, "MDLValue");
            ExchangeData(direction, "RSETolValue");
            // Rows are numbered from 1 so the tags match the file, for example row 1 is
            // "QCRow_001" and row 12 is "QCRow_012".
            for (int row = 1; row <= this.NumberOfRows; row++)
            {
                // Each row has its own try block, so one bad row is logged and skipped while the
                // other rows still load or save.
                try
                {
                    string sTag = "QCRow_" + row.ToString("000");

                    //Exchange the data....Quality Control rows are of format:
                    //QCRow_001=True`CalSPL`1.00`0.00`Flag and continue
                    //QCRow_002=True`CalSPL-M1`1.00`0.00`Flag and continue
                    //Details can be found in the specifications
                    if (direction == ExchangeDirection.FromRST)
                    {
                        // An empty or missing row value is skipped, which leaves QCRows shorter
                        // than NumberOfRows.
                        string sQCRow = (string)GetValue(sTag, typeof(string));
                        //Check if in some cases invalid data is stored in method file
                        //so that we will not crash
                        if (!String.IsNullOrEmpty(sQCRow))
                        {
                            //Add the information in the QCList
                            QualityControlRow qRow = new QualityControlRow(sQCRow, row);
                            this.QCRows.Add(qRow);
                        }
                    }
                    else
                    {
                        //Write to RST....Get the writable string representation for it
                        string sRSTValue = string.Empty;
                        // On write the tag comes back from the row's own RowID, so it can differ
                        // from the loop tag when RowIDs are not 1..n in order.
                        this.QCRows[row - 1].GetRSTQCRow(out sTag, out sRSTValue);
                        RSTField r = new RSTField();
                        r.Key = sTag;
                        r.Values.Add(sRSTValue);
                        // The field is added straight to RstFields rather than through SetValue.
                        this.RstFields.Add(r);
                    }
                }
                catch (Exception ex)
                {
                    AddExceptionLogMessage(ex);
                }
            }
        }

        //Returns the english string for over range action 
        private string GetEnglishStringForActionOverRange(QCSetActions OverRangeSampleAction)
        {
            // Any action not handled in the switch is written as "Flag and continue".
            string sRSTValue = "Flag and continue";
            switch (OverRangeSampleAction)
            {
                case QCSetActions.FlagAndContinue:
                    sRSTValue = "Flag and continue";
                    break;
                case QCSetActions.StopRun:
                    sRSTValue = "Stop Run";
                    break;
            }

            return sRSTValue;
        }

        //Internal class override
        //See the base class for more details
        public override void SetValue()
        {
            base.SetValue();
            //First write nRows value. Exchange the value
            ExchangeData(ExchangeDirection.ToRST, "NumberOfRows");
            for (int row = 1; row <= this.NumberOfRows; row++)
            {
                //The qualitycontrol rows in the RST file begin from 001 till
                //number of rows. Hence 'row' is from 1...since the maximum number
                //of rows may be over 100, the row number is written with 3 digits
                try
                {
                    //Set the string representation of the row under its tag
                    string sTag = "QCRow_" + row.ToString("000");
                    // Uses the row's ToString, while ExchangeData writes rows through GetRSTQCRow.
                    string sQCProperties = this.QCRows[row - 1].ToString();
                    SetValue(sTag, (object)sQCProperties);
                }
                catch (Exception ex)
                {
                    AddExceptionLogMessage(ex);
                }
            }
        }

        //Get a quality control row for the specified sample type
        public QualityControlRow GetQualityControlRow(SampleType sampleType)
        {
            // This uses the backing field, which is the same list that QCRows returns; the first
            // row with a matching type is returned.
            for (int idx = 0; idx < this.m_lstQCRow.Count; idx++)
            {
                if (this.m_lstQCRow[idx].SampleType == sampleType)
                {
                    return this.m_lstQCRow[idx];
                }
            }

            // Null means no row has this sample type, so callers must check for null.
            return null;
        }

        //Add a new row
        public void AddRow(string name, SampleType type)
        {
            // The new row ID is one past the current list length, so IDs follow the list order
            // only while rows are only ever appended.
            QualityControlRow newRow = new QualityControlRow(this.QCRows.Count + 1);
            newRow.SampleType = type;
            this.QCRows.Add(newRow);            
            // The count is set through the field, so adding a row does not raise a NumberOfRows
            // change notification.
            this.m_nRows = this.QCRows.Count;
        }


        #region  Class Properties
        /// <summary>
        /// Property accessor methods
        /// </summary>

        //Check box to enable checking of over range samples
        public bool EnableOverRangeSample
        {
            get
            {
                return m_EnableOverRangeSample;
            }

            set
            {
                // Each setter only notifies when the value really changes, so assigning the same
                // value does not mark the section dirty through OnPropertyChanged.
                if (m_EnableOverRangeSample != value)
                {
                    m_EnableOverRangeSample = value;
                    OnPropertyChanged("EnableOverRangeSample");
                }
            }
        }

        //Method Detection Level enable
        public bool EnableMDL
        {
            get
            {
                return m_EnableMDL;
            }

            set
            {
                if (m_EnableMDL != value)
                {
                    m_EnableMDL = value;
                    OnPropertyChanged("EnableMDL");
                }
            }
        }
        //Method Detection Level value
        public float MDLValue
        {
            get
            {
                return m_mdlValue;
            }
            set
            {
                if (m_mdlValue != value)
                {
                    m_mdlValue = value;
                    OnPropertyChanged("MDLValue");
                }
            }
        }

        //Tolerence value in case of MDL is enabled. If non-zero then 
        //below MDL values will be treated as zero
        public float RSETolValue
        {
            get
            {
                return m_RSETolValue;
            }

            set
            {
                if (m_RSETolValue != value)
                {
                    m_RSETolValue = value;
                    OnPropertyChanged("RSETolValue");
                }
            }
        }

        //Action in case of over range samples
        public QCSetActions OverRangeSampleAction
        {
            get
            {
                return m_OverRangeSampleAction;
            }
            set
            {
                if (m_OverRangeSampleAction != value)
                {
                    m_OverRangeSampleAction = value;
                    OnPropertyChanged("OverRangeSampleAction");
                }
            }
        }
        
        //Number of rows in the quality control section
        public int NumberOfRows
        {
            get
            {
                return this.m_nRows;
            }

            set
            {
                if (this.m_nRows != value)
                {
                    this.m_nRows = value;
                    OnPropertyChanged("NumberOfRows");
                }
            }
        }

        //Quality control rows in the quality control section
        public List<QualityControlRow> QCRows
        {
            get
            {
                return this.m_lstQCRow;
            }
            set
            {
                // Setting this swaps the whole list by reference; the list is not copied.
                this.m_lstQCRow = value;
            }
        }

        //Internal class override
        //See the base class for more details
        public override bool IsDirty
        {
            get
            {
                //First check if section is dirty
                if (base.IsDirty)
                    return true;

                //Check if QCrows are dirty
                for (int i = 0; i < this.QCRows.Count; i++)
                {
                    if (this.QCRows[i].IsDirty)
                        return true;
                }

                return false;
            }

            set
            {
                base.IsDirty = value;

                //Set for the rows
                if (!value)
                {
                    //First set the individul rows as not dirty
                    for (int i = 0; i < this.QCRows.Count; i++)
                    {
                        this.QCRows[i].IsDirty = value;
                    }
                }
            }
        }
        #endregion

        //Internal class override
        //See the base class for more details
        protected override void Dispose(bool Disposing)
        {
            // Rows are released only on an explicit Dispose; from the finalizer only the base is
            // called.
            if (!base.IsDisposed)
            {
                if (Disposing)
                {
                    if (this.m_lstQCRow != null)
                    {
                        //Clear the existing rows
                        CommonUtils.GenUtil.ClearList<QualityControlRow>(this.m_lstQCRow);

                        // The list is set to null after disposal, so any later use of QCRows on
                        // this object gets null.
                        this.m_lstQCRow = null;
                    }
                }
            }

            //Call the base class to dispose
            base.Dispose(Disposing);
        }

        //DTOR calls Dispose. Better practice than calling Dispose directly.
        ~RSTMethodQualityControl()
        {
            // The finalizer passes false, so managed rows are not touched during finalization.
            Dispose(false);
        }
    };

    //Contains setting for quality control rows
    [Serializable]
    public class QualityControlRow : OIC3700Data
    {
        #region private vars

        //Row Number
        private int m_nRowID;

        //Included true/false
        private bool m_bIncluded;

        //Sample Type
        private SampleType m_sampleType;

        //Tolerence
        private double m_dTollerence;

        //Target concentration
        private double m_targetConcentration;

        //Action
        private QCSetActions m_strAction;
        #endregion
        #region  Class Properties
        /// <summary>
        /// Property accessor methods
        /// </summary>

        //Row Number
        public int RowID
        {
            get
            {
                return this.m_nRowID;
            }
            set
            {
                if (this.m_nRowID != value)
                {
                    this.m_nRowID = value;
                    OnPropertyChanged("RowID");
                }
            }
        }

        //Included true/false
        public bool Included
        {
            get
            {
                return this.m_bIncluded;
            }
            set
            {
                if (this.m_bIncluded != value)
                {
                    this.m_bIncluded = value;
                    OnPropertyChanged("Included");
                }
            }
        }

        //Sample Type
        public SampleType SampleType
        {
            get
            {
                return this.m_sampleType;
            }
            set
            {
                if (this.m_sampleType != value)
                {
                    this.m_sampleType = value;
                    OnPropertyChanged("SampleType");
                }
            }
        }

        //Tolerence
        public double Tollerence
        {
            get
            {
                return this.m_dTollerence;
            }
            set
            {
                if (this.m_dTollerence != value)
                {
                    this.m_dTollerence = value;
                    OnPropertyChanged("Tollerence");
                }
            }
        }

        //Target concentration
        public double TargetConcentration
        {
            get
            {
                return m_targetConcentration;
            }
            set
            {
                if (m_targetConcentration != value)
                {
                    m_targetConcentration = value;
                    OnPropertyChanged("TargetConcentration");
                }
            }
        }

        //Action
        public QCSetActions Action
        {
            get
            {
                return this.m_strAction;
            }
            set
            {
                if (this.m_strAction != value)
                {
                    this.m_strAction = value;
                    OnPropertyChanged("Action");
                }
            }
        }

        //Checks if the current sample type can be a standard
        public bool IsStandard
        {
            get
            {
                // Only STD1 to STD12 count as standards; every other sample type returns false.
                switch (this.SampleType)
                {
                    case SampleType.STD1:
                    case SampleType.STD2:
                    case SampleType.STD3:
                    case SampleType.STD4:
                    case SampleType.STD5:
                    case SampleType.STD6:
                    case SampleType.STD7:
                    case SampleType.STD8:
                    case SampleType.STD9:
                    case SampleType.STD10:
                    case SampleType.STD11:
                    case SampleType.STD12:
                        {
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }
            }

            //To satisfy the interface
            set
            {
            }
        }
        #endregion

        //CTOR sets the variables to default values
        public QualityControlRow(int RowNum)
        {
            this.RowID = RowNum;
        }


        //CTOR sets the variables to be saved in rst file.
        //This CTOR takes an appropriate QC string line and parses it
        //The QCRow string is of format (For example:
        //True`SPL`1.00`0.00`Flag and continue
        //True – indicates if the QualityControl sample to be included.
        //SPL – indicates the sample type 
        //1.00 – Indicates the tolerance percentage
        //0.00 – Indicates the Target concentration in ppb units.
        //Flag and continue –indicates the action to be performed
        public QualityControlRow(string stringQualityControl, int intRowNo)
        {
            // Row text is split on backquotes into five fields: included, sample type, tolerance,
            // target concentration and action. Fewer than five fields makes an index access throw.
            try
            {
                this.RowID = intRowNo;

                //Split the string into an array
                string[] splitString = stringQualityControl.Split('`');

                // bool.Parse accepts only "True" or "False" in any letter case and throws on
                // anything else.
                Included = bool.Parse(splitString[0]);

                //For translation string, Get the sample type string as per CHM file
                //contents
                string sTypeString = SyviRix.LocalizedStrings.GetLocalizedCoMboBox(splitString[1]);

                this.SampleType = Enums.ToSampleType(sTypeString);
                this.Tollerence = GenUtil.ToDouble(splitString[2]);
                this.TargetConcentration = GenUtil.ToDouble(splitString[3]);
                this.Action = Enums.ToQCSetAction(splitString[4]);
            }
            catch (Exception ex)
            {
                // Any parse failure is thrown again to the caller; ExchangeData catches it and
                // logs it for that row.
                throw ex;
            }
        }

        //Copy CTOR
        //Copies the contents from another QualityControlRow object
        public QualityControlRow(QualityControlRow src)
            : base(src)
        {
            CopyFrom(src);
        }

        //Serialize CTOR. Gets called when this object is serialized from a stream of data
        public QualityControlRow(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            this.RowID = (int)info.GetValue("RowID", typeof(int));
            this.Included = (bool)info.GetValue("Included", typeof(bool));
            this.SampleType = (SampleType)info.GetValue("SampleType", typeof(SampleType));
            this.Tollerence = (double)info.GetValue("Tollerence", typeof(double));
            this.TargetConcentration = (double)info.GetValue("TargetConcentration", typeof(double));
            this.Action = (QCSetActions)info.GetValue("Action", typeof(QCSetActions));

            // A freshly deserialized row starts clean even though the setters above raised change
            // notifications.
            this.IsDirty = false;
        }


        //Internal class override
        //See the base class for more details
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("RowID", this.RowID);
            sInfo.AddValue("Included", this.Included);
            sInfo.AddValue("SampleType", this.SampleType);
            sInfo.AddValue("Tollerence", this.Tollerence);
            sInfo.AddValue("TargetConcentration", this.TargetConcentration);
            sInfo.AddValue("Action", this.Action);
        }

        //Get the RSTWritable string
        public void GetRSTQCRow(out string strTag, out string strQCRow)
        {
            strTag = string.Empty;
            strQCRow = string.Empty;

            strTag = "QCRow_" + this.RowID.ToString("000");

            string sSampleType = GetSampleType(this.m_sampleType);
            string strAction = GetEnglishStringForAction(this.m_strAction);

            //Combine the text
            strQCRow = this.m_bIncluded.ToString() + "`" + sSampleType + "`" + this.m_dTollerence.ToString() + "`" +
                this.m_targetConcentration.ToString() + "`" + strAction;
        }

        //Returns the english string for over range action 
        public string GetEnglishStringForAction(QCSetActions strAction)
        {
            // Any action not handled in the switch is written as "Flag and continue".
            string sRSTValue = "Flag and continue";
            switch (strAction)
            {
                case QCSetActions.FlagAndContinue:
                    sRSTValue = "Flag and continue";
                    break;
                case QCSetActions.StopRun:
                    sRSTValue = "Stop Run";
                    break;
            }

            return sRSTValue;
        }

        //Returns a sample type corresponding to a number
        //as per the requirements of the native software.
        public string GetSampleType(SampleType sampleType)
        {
            string typeString = "";

            switch (sampleType)
            {
                case SampleType.SPL:
                    {
                        typeString = "SPL";
                        break;
                    }
                case SampleType.SPL_M1:
                    {
                        typeString = "SPL-M1";
                        break;
                    }
                case SampleType.SPL_M2:
                    {
                        typeString = "SPL-M2";
                        break;
                    }
                case SampleType.SPL_M3:
                    {
                        typeString = "SPL-M3";
                        break;
                    }
                case SampleType.SPL_M4:
                    {
                        typeString = "SPL-M4";
                        break;
                    }     
                case SampleType.SYNC:
                    {
                        typeString = "SYNC";
                        break;
                    }
                case SampleType.CO:
                    {
                        typeString = "CO";
                        break;
                    }
                case SampleType.COHigh:
                    {
                        typeString = "COHigh";
                        break;
                    }
                case SampleType.COZero:
                    {
                        typeString = "COZero";
                        break;
                    }
                case SampleType.STD1: 
                    {
                        typeString = "STD1";
                        break;
                    }
                case SampleType.STD2:
                    {
                        typeString = "STD2";
                        break;
                    }
                case SampleType.STD3:
                    {
                        typeString = "STD3";
                        break;
                    }
                case SampleType.STD4:
                    {
                        typeString = "STD4";
                        break;
                    }
                case SampleType.STD5:
                    {
                        typeString = "STD5";
                        break;
                    }
                case SampleType.STD6:
                    {
                        typeString = "STD6";
                        break;
                    }
                case SampleType.STD7:
                    {
                        typeString = "STD7";
                        break;
                    }
                case SampleType.STD8:
                    {
                        typeString = "STD8";
                        break;
                    }
                case SampleType.STD9:
                    {
                        typeString = "STD9";
                        break;
                    }
                case SampleType.STD10:
                    {
                        typeString = "STD10";
                        break;
                    }
                case SampleType.STD11:
                    {
                        typeString = "STD11";
                        break;
                    }
                case SampleType.STD12:
                    {
                        typeString = "STD12";
                        break;
                    }
                case SampleType.ICV: 
                    {
                        typeString = "ICV";
                        break;
                    }
                case SampleType.CCV1:
                    {
                        typeString = "CCV1";
                        break;
                    }
                case SampleType.CCV2:
                    {
                        typeString = "CCV2";
                        break;
                    }
                case SampleType.CCV3:
                    {
                        typeString = "CCV3";
                        break;
                    }
                case SampleType.RL:
                    {
                        typeString = "RL";
                        break;
                    }
                case SampleType.CCB:
                    {
                        typeString = "CCB";
                        break;
                    }
                case SampleType.EFFCHK:
                    {
                        typeString = "EFF Chk";
                        break;
                    }
                case SampleType.LFB:
                    {
                        typeString = "LFB";
                        break;
                    }
                case SampleType.MS1:
                    {
                        typeString = "MS1";
                        break;
                    }
                case SampleType.MS2:
                    {
                        typeString = "MS2";
                        break;
                    }
                case SampleType.MS3:
                    {
                        typeString = "MS3";
                        break;
                    }
                case SampleType.MS4:
                    {
                        typeString = "MS4";
                        break;
                    }
                case SampleType.MSD1:
                    {
                        typeString = "MSD1";
                        break;
                    }
                case SampleType.MSD2:
                    {
                        typeString = "MSD2";
                        break;
                    }
                case SampleType.MSD3:
                    {
                        typeString = "MSD3";
                        break;
                    }
                case SampleType.MSD4:
                    {
                        typeString = "MSD4";
                        break;
                    }
                case SampleType.MB: 
                    {
                        typeString = "MB";
                        break;
                    }
                case SampleType.LCS: 
                    {
                        typeString = "LCS";
                        break;
                    }
                case SampleType.SPK: 
                    {
                        typeString = "SPK";
                        break;
                    }
                case SampleType.SDUP: 
                    {
                        typeString = "SDUP";
                        break;
                    }
                case SampleType.DUP: 
                    {
                        typeString = "DUP";
                        break;
                    }
                case SampleType.RB:
                    {
                        typeString = "RB";
                        break;
                    }
                case SampleType.User1:
                    {
                        typeString = "User1";
                        break;
                    }
                case SampleType.User2:
                    {
                        typeString = "User2";
                        break;
                    }
                case SampleType.ICB:
                    {
                        typeString = "ICB";
                        break;
                    }
                case SampleType.ManualRB:
                    {
                        typeString = "Manual RB";
                        break;
                    }
                case SampleType.STOCK:
                    {
                        typeString = "STOCK";
                        break;
                    } 
                // A sample type not listed here produces an empty string, which leaves the sample
                // type field in the row text empty.
                default:
                    {
                        break;
                    }
            }

            return typeString;
        }

        //Copies the data from another QualityControlRow object
        //to the current object after calling the base class CopyFrom method
        public void CopyFrom(QualityControlRow src)
        {
            base.CopyFrom(src);

            this.RowID = src.RowID;
            this.Included = src.Included;
            this.SampleType = src.SampleType;
            this.Tollerence = src.Tollerence;
            this.TargetConcentration = src.TargetConcentration;
            this.Action = src.Action;
        }

        //Internal class override
        //See the base class for more details
        public override void Initialize()
        {
            base.Initialize();

            // A new default row has a tolerance of 10 and a target concentration of 0.
            this.Tollerence = 10;
            this.TargetConcentration = 0;
            this.Action = QCSetActions.FlagAndContinue;
        }

        //Internal class override
        //See the base class for more details
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {

            }
        }
    }
}
