/*
 * Holds one sample line of a run sequence: vial position, sample type, replicate count, dilution
 * and free-text fields, and a row status. Most setters first ask the base's OnCanChangeProperty
 * with the property name, old and new value, and only store and raise OnPropertyChanged when it
 * agrees; RowId, GroupId, NumReps, CupType, Wt and Status store without asking. Assigning Status
 * also raises a static event shared by every row. GetObjectData writes every field, and the
 * serialization constructor reads them back, using the base's VersionNumberRead to decide which
 * keys exist. IsValid rejects backticks and equals signs in the free-text fields.
 */
using System;
using System.Linq;
using System.Data;
using RSTReader;
using System.Runtime.Serialization;
using CommonUtils;

namespace TALRARIO.Model.Sequence
{
    [Serializable]
    public class SequenceRow : OIC3700Data
    {
        #region Members and Constants
        private const double AUTODILUTION = 1.0;
        private const double MANUALDILUTION = 1.0;
        /// <summary>
        /// Vial position that Initialize gives a new row, and so the number in its default sample
        /// name.
        /// </summary>
        private const int VIALPOSITION = 101;
        private const int ZERO = 0;
        /// <summary>
        /// Replicate count that Initialize gives a new row.
        /// </summary>
        private const int NUMBEROFREPS = 1;

        private int m_nRowId, m_groupId;
        private int m_nVialPosition;            // This number is relative to the current Tray. II.

        private SampleType m_eSampleType;       // T2 - Will default to first Sample type "Un"
        private int m_nNumReps;                 // II -  number of replicates to run in sequence.
        /// <summary>
        /// Backs DilFactor as a string. Its initializer runs even when the serialization
        /// constructor is used, so the field starts empty rather than null.
        /// </summary>
        private string m_nAUtoDilFactor = string.Empty;         // This is the new "naming" for Response code

        private CupTypes m_eCupType = CupTypes.Standard;          // T2 -  OIC 3700 cup types
        private string m_strComments;           // II
        private string m_strSampleId;

        private string m_strSampleName;
        /// <summary>
        /// Backs ManualDilution as a string. For rows read from files older than version 6, this
        /// initializer is the only value it gets.
        /// </summary>
        private string m_dManualDilution = string.Empty;
        private string m_strLimsId;
        private string m_strBatchId;
        private string m_strUser1;
        private string m_strUser2;
        private string m_strUser3;
        private double m_fWt;

        private RowStatus m_Status;             // T2 - Status of this row
        #endregion
        #region Events
        public delegate void _OnRowStatusChanged(Object sender, SequenceRow rowData);
        /// <summary>
        /// Static, so one handler sees status changes from every row in the process. The handler
        /// gets the changed row as both the sender and the data.
        /// </summary>
        public static event _OnRowStatusChanged OnRowStatusChanged;
        #endregion
        #region Constructor and Destructor
        /// <summary>
        /// Sets every property to its default through Initialize, so the new row raises change
        /// notifications as it is built.
        /// </summary>
        public SequenceRow()
        {
            Initialize();
        }

        /// <summary>
        /// Does not call Initialize. All values come from CopyFrom. If OnCanChangeProperty refuses
        /// a value, that field keeps its field default, which is null for most strings.
        /// </summary>
        public SequenceRow(SequenceRow copyFrom)
        {

            CopyFrom(copyFrom);
        }

        /// <summary>
        /// Writes through the setters, so each one raises OnPropertyChanged. Setting Status also
        /// fires OnRowStatusChanged. SampleType and VialPosition are set before
        /// SetDefaultSampleName runs, so the name is built from the defaults: the SPL type's text,
        /// " @ ", then 101.
        /// </summary>
        public override void Initialize()
        {
            RowId = 0;
            GroupId = 0;
            VialPosition = VIALPOSITION;
            SampleId = string.Empty;
            SampleType = SampleType.SPL;
            NumReps = NUMBEROFREPS;
            DilFactor = string.Empty;
            CupType = CupTypes.Standard;
            Comments = string.Empty;
            Status = RowStatus.NotAssigned;
            // Sets the field directly, with no OnCanChangeProperty check and no notification.
            // SetDefaultSampleName overwrites it at the end.
            m_strSampleName = string.Empty;
            ManualDilution = string.Empty;
            LimsId = string.Empty;
            BatchId = string.Empty;
            User1 = string.Empty;
            User2 = string.Empty;
            User3 = string.Empty;
            Wt = 0;
            SetDefaultSampleName();
        }

        public void SetDefaultSampleName()
        {
            // Builds "<type> @ <position>". For example, a row at vial 7 gives the type's text
            // followed by " @ 7". Call it again after changing SampleType or VialPosition, because
            // the name is not updated on its own.
            SampleName = string.Format("{0} @ {1}", SampleType.ToString(), VialPosition.ToString());
        }

        public void CopyFrom(SequenceRow copyFrom)
        {
            // The base copies its own state first. Then every field is copied through its setter,
            // so vetoes and notifications apply as they do for any assignment.
            base.CopyFrom(copyFrom);

            RowId = copyFrom.RowId;
            GroupId = copyFrom.GroupId;
            VialPosition = copyFrom.VialPosition;
            SampleId = copyFrom.SampleId;
            SampleType = copyFrom.SampleType;
            NumReps = copyFrom.NumReps;
            DilFactor = copyFrom.DilFactor;
            CupType = copyFrom.CupType;
            Comments = copyFrom.Comments;
            // Copying Status fires the static OnRowStatusChanged for this row, even when the value
            // is unchanged.
            Status = copyFrom.Status;
            SampleName = copyFrom.SampleName;
            ManualDilution = copyFrom.ManualDilution;
            LimsId = copyFrom.LimsId;
            BatchId = copyFrom.BatchId;
            User1 = copyFrom.User1;
            User2 = copyFrom.User2;
            User3 = copyFrom.User3;
            Wt = copyFrom.Wt;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// The base reads its own keys first, and VersionNumberRead comes from there. Initialize is
        /// not called, so any field this constructor does not read keeps its field default: null
        /// for the strings, 0 for Wt, Standard for CupType.
        /// </summary>
        public SequenceRow(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            RowId = (int)info.GetValue("RowId", typeof(int));
            GroupId = (int)info.GetValue("GroupId", typeof(int));
            VialPosition = (int)info.GetValue("VialPosition", typeof(int));
            SampleId = (string)info.GetValue("SampleId", typeof(string));
            SampleType = (SampleType)info.GetValue("SampleType", typeof(SampleType));
            NumReps = (int)info.GetValue("NumReps", typeof(int));
            DilFactor = (string)info.GetValue("DilFactor", typeof(string));
            CupType = (CupTypes)info.GetValue("CupType", typeof(CupTypes));
            Comments = (string)info.GetValue("Comments", typeof(string));
            Status = (RowStatus)info.GetValue("Status", typeof(RowStatus));
            // Versions 6 and 7 stored the extra text fields but not Wt, so Wt stays 0 for them.
            if (VersionNumberRead >= 6 && VersionNumberRead <= 7)
            {
                SampleName = (string)info.GetValue("SampleName", typeof(string));
                ManualDilution = (string)info.GetValue("ManualDilution", typeof(string));
                LimsId = (string)info.GetValue("LimsId", typeof(string));
                BatchId = (string)info.GetValue("BatchId", typeof(string));
                User1 = (string)info.GetValue("User1", typeof(string));
                User2 = (string)info.GetValue("User2", typeof(string));
                User3 = (string)info.GetValue("User3", typeof(string));
            }
            else if (VersionNumberRead >= 8)
            {
                SampleName = (string)info.GetValue("SampleName", typeof(string));
                ManualDilution = (string)info.GetValue("ManualDilution", typeof(string));
                LimsId = (string)info.GetValue("LimsId", typeof(string));
                BatchId = (string)info.GetValue("BatchId", typeof(string));
                User1 = (string)info.GetValue("User1", typeof(string));
                User2 = (string)info.GetValue("User2", typeof(string));
                User3 = (string)info.GetValue("User3", typeof(string));
                // Wt is written as a double but read back as a float, which SerializationInfo
                // converts to. The value is then widened back to double, so precision beyond float
                // is not kept.
                Wt = (float)info.GetValue("Wt", typeof(float));
            }
            else
            {
                // Files older than version 6 kept the name in SampleId. For example, SampleId "Std
                // A" becomes SampleName "Std A" with an empty SampleId. LimsId, BatchId and the
                // User fields stay null.
                SampleName = SampleId;
                SampleId = "";
            }

        }

        /// <summary>
        /// Writes the base's keys and then all eighteen of this class's keys. The constructor's
        /// version 8 and later branch expects exactly these names.
        /// </summary>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("RowId", RowId);
            sInfo.AddValue("GroupId", GroupId);
            sInfo.AddValue("VialPosition", VialPosition);
            sInfo.AddValue("SampleId", SampleId);
            sInfo.AddValue("SampleType", SampleType);
            sInfo.AddValue("NumReps", NumReps);
            sInfo.AddValue("DilFactor", DilFactor);
            sInfo.AddValue("CupType", CupType);
            sInfo.AddValue("Comments", Comments);
            sInfo.AddValue("Status", Status);
            sInfo.AddValue("SampleName", SampleName);
            sInfo.AddValue("ManualDilution", ManualDilution);
            sInfo.AddValue("LimsId", LimsId);
            sInfo.AddValue("BatchId", BatchId);
            sInfo.AddValue("User1", User1);
            sInfo.AddValue("User2", User2);
            sInfo.AddValue("User3", User3);
            sInfo.AddValue("Wt", Wt);
        }
        #endregion

        #region Event Handler
        private void OnStatusChanged(SequenceRow rowData)
        {
            // With no subscriber the status change is not reported. Handlers run synchronously
            // inside the Status setter.
            if (OnRowStatusChanged != null)
                OnRowStatusChanged(rowData, rowData);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// RowId and GroupId skip OnCanChangeProperty and notify on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public int RowId { get { return m_nRowId; } set { m_nRowId = value; OnPropertyChanged("RowId"); } }
        public int GroupId { get { return m_groupId; } set { m_groupId = value; OnPropertyChanged("GroupId"); } }
        public int VialPosition
        {
            get { return m_nVialPosition; }
            set
            {
                // When the base refuses, the new value is dropped without an error and no
                // notification is raised. The same pattern guards the other checked string and
                // enum properties below.
                if (OnCanChangeProperty("VialPosition", m_nVialPosition, value))
                {
                    m_nVialPosition = value;
                    OnPropertyChanged("VialPosition");
                }
            }
        }

        public string SampleId
        {
            get { return m_strSampleId; }
            set
            {
                if (OnCanChangeProperty("SampleId", m_strSampleId, value))
                {
                    m_strSampleId = value;
                    OnPropertyChanged("SampleId");
                }
            }
        }

        public SampleType SampleType
        {
            get { return m_eSampleType; }
            set
            {
                if (OnCanChangeProperty("SampleType", m_eSampleType, value))
                {
                    m_eSampleType = value;
                    OnPropertyChanged("SampleType");
                }
            }
        }

        /// <summary>
        /// No range is enforced here, so zero or negative replicate counts are stored as given.
        /// </summary>
        public int NumReps { get { return m_nNumReps; } set { m_nNumReps = value; OnPropertyChanged("NumReps"); } }

        public string DilFactor  // Analyzer Dilution Factor
        {
            get { return m_nAUtoDilFactor; }
            set
            {
                if (OnCanChangeProperty("DilFactor", this.m_nAUtoDilFactor, value))
                {
                    m_nAUtoDilFactor = value;
                    OnPropertyChanged("DilFactor");
                }
            }
        }

        /// <summary>
        /// Stored without an OnCanChangeProperty check, unlike SampleType.
        /// </summary>
        public CupTypes CupType { get { return m_eCupType; } set { m_eCupType = value; OnPropertyChanged("CupType"); } }

        public string Comments
        {
            get { return m_strComments; }
            set
            {
                if (OnCanChangeProperty("Comments", m_strComments, value))
                {
                    m_strComments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }

        /// <summary>
        /// Stored without an OnCanChangeProperty check. Serialization reduces it to float
        /// precision.
        /// </summary>
        public double Wt
        {
            get { return m_fWt; }
            set { m_fWt = value; OnPropertyChanged("Wt"); }
        }

        /// <summary>
        /// The static OnRowStatusChanged fires before OnPropertyChanged, so status handlers run
        /// before property-change listeners.
        /// </summary>
        public RowStatus Status { get { return m_Status; } set { m_Status = value; OnStatusChanged(this); OnPropertyChanged("Status"); } }

        public string SampleName
        {
            get { return m_strSampleName; }
            set
            {
                if (OnCanChangeProperty("SampleName", m_strSampleName, value))
                {
                    m_strSampleName = value;
                    OnPropertyChanged("SampleName");
                }
            }
        }

        public string ManualDilution
        {
            get { return m_dManualDilution; }
            set
            {
                if (OnCanChangeProperty("ManualDilution", m_dManualDilution, value))
                {
                    m_dManualDilution = value;
                    OnPropertyChanged("ManualDilution");
                }
            }
        }

        public string LimsId
        {
            get { return m_strLimsId; }
            set
            {
                if (OnCanChangeProperty("LimsId", m_strLimsId, value))
                {
                    m_strLimsId = value;
                    OnPropertyChanged("LimsId");
                }
            }
        }

        public string BatchId
        {
            get { return m_strBatchId; }
            set
            {
                if (OnCanChangeProperty("BatchId", m_strBatchId, value))
                {
                    m_strBatchId = value;
                    OnPropertyChanged("BatchId");
                }
            }
        }
        public string User1
        {
            get { return m_strUser1; }
            set
            {
                if (OnCanChangeProperty("User1", m_strUser1, value))
                {
                    m_strUser1 = value;
                    OnPropertyChanged("User1");
                }
            }
        }

        public string User2
        {
            get { return m_strUser2; }
            set
            {
                if (OnCanChangeProperty("User2", m_strUser2, value))
                {
                    m_strUser2 = value;
                    OnPropertyChanged("User2");
                }
            }
        }
        public string User3
        {
            get { return m_strUser3; }
            set
            {
                if (OnCanChangeProperty("User3", m_strUser3, value))
                {
                    m_strUser3 = value;
                    OnPropertyChanged("User3");
                }
            }
        }
        #endregion

        #region Destructor
        ~SequenceRow()
        {
            // Passes false because the finalizer runs without a caller disposing the object.
            Dispose(false);
        }

        /// <summary>
        /// Disposes of this object and underlying streams and objects.
        /// </summary>
        /// <param name="Disposing">
        /// If set to true, object has called disposing.
        /// </param>
        protected override void Dispose(bool Disposing)
        {
            if (!base.IsDisposed)
            {
            }
            // This class adds nothing to release. The base receives the same Disposing flag.
            base.Dispose(Disposing);
        }
        #endregion
        #region Methods

    /// <summary>
    /// Checks if strings does not have "`" or "="
    /// </summary>
    /// <returns></returns>
    public bool IsValid()
    {
      // Only the free-text fields are checked. DilFactor, ManualDilution and LimsId are not
      // checked. A null field, as left by rows loaded from older files, passes the check.
      return IsValidText(SampleId, SampleName, BatchId, User1, User2, User3, Comments);
    }

    /// <summary>
    /// Stops at the first field that fails. With no strings passed, it returns true.
    /// </summary>
    private bool IsValidText(params string[] texts)
    {
      foreach (string text in texts)
      {
        if (!IsValidText(text))
          return false;
      }

      return true;
    }

    private bool IsValidText(string text)
    {
      // For example, "Lot=4" or "A`B" fails, while "Lot 4" or null passes.
      if (text != null && (text.Contains('`') || text.Contains('=')))
        return false;

      return true;
    }
        #endregion
        #region Private Types
        /// <summary>
        /// Row Status indicate whether a sample tray is loaded or not
        /// </summary>
        public enum RowStatus
        {
            /// <summary>
            /// The status Initialize gives every new row.
            /// </summary>
            NotAssigned = 0,
            Assigned = 1,
            Processing = 2,
            Processed = 3
        }
        #endregion
    }
}
