using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Controller.StateMachine;
using CommonUtils;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALRARIO.Model.Sequence
{
    /// <summary>
    /// This is the class that the instrument actually takes running. This class can only be edited from the instrument itself.
    /// i.e the user can not edit this class from the User Interface. In order for the user to edit
    /// the order from the UI manner, the user must creat a new sqeunce from the Sequence Manager.
    /// </summary>
    [Serializable]
    public static class ActiveSequence
    {

        #region Fields

        //the sequence from which the active sequence is created
        private static Sequence m_sequence;

        //this variable holds the row index in focus
        private static int m_nCurrentRowIndex;

        //this variable holds the replicate number in focus
        private static int m_nCurrentReplicate;

        //the current sequence row
        private static SequenceRow m_currentSequenceRow;

        //flag to indicate a change of sample
        private static bool m_bSequenceModificationRequired;

        //list to hold the readonly rows
        private static List<int> lstOfReadOnlyRows;

        //flag to track if the sequence is modified or unchanged
        static bool m_isDirty;

        #endregion

        #region Constructor

        /// <summary>
        /// This is the static constructor of the class
        /// </summary>
        static ActiveSequence()
        {
            //initialzie the seqeunce change request flag
            m_bSequenceModificationRequired = true;
            lstOfReadOnlyRows = new List<int>();

            //clear the flag that the sequence is modified
            m_isDirty = false;

            // When loading fails, the error is shown and Sequence stays null, so callers must not
            // assume an active sequence exists.
            Sequence activeSequence;
            string strError = "";
            if (!Sequence.LoadActiveSequence(out activeSequence, ref strError))
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_CANNOT_LOAD_ACTIVE_SEQ") + strError);
                return;
            }

            Sequence = activeSequence;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property holds the Sequence Formed from the SequenceManager
        /// </summary>
        public static Sequence Sequence
        {
            get { return ActiveSequence.m_sequence; }
            set { m_sequence = value; }
        }


        /// <summary>
        /// This property holds the row element that is currently running
        /// </summary>
        public static SequenceRow CurrentSequenceRow
        {
            get { return ActiveSequence.m_currentSequenceRow; }
            set { m_currentSequenceRow = value; }
        }

        /// <summary>
        /// This property holds the index of the currently executing sequence row
        /// </summary>
        public static int CurrentRowIndex
        {
            get { return m_nCurrentRowIndex; }
            set { m_nCurrentRowIndex = value; }
        }

        /// <summary>
        /// This property holds the replicate number currently running for the row currently running
        /// </summary>
        public static int CurrentReplicate
        {
            get { return m_nCurrentReplicate; }
            set { m_nCurrentReplicate = value; }
        }

        /// <summary>
        /// This property is used to indicate that a sequence determined by the CurrentRowIndex
        /// is currently in focus, and that new sequence modification request should 
        /// not be performed until this flag is cleared.
        /// </summary>
        public static bool SequenceModificationRequired
        {
            get { return m_bSequenceModificationRequired; }
            set { m_bSequenceModificationRequired = value; }
        }

        public static List<int> ReadOnlyRows
        {
            get { return lstOfReadOnlyRows; }
            set { lstOfReadOnlyRows = value; }
        }

        public static bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        #endregion

        #region Public Methods

        public static event _OnActiveSequenceChanged OnActiveSequenceChanged;

        /// <summary>
        /// This method is used to initialize the active seqeunce from first index
        /// , with all the replicates resert to 0
        /// </summary>
        public static void Initialize()
        {
            // -1 means no row has started, so the first Advance moves to row 0.
            m_nCurrentRowIndex = -1;
            ActiveSequence.CurrentReplicate = 0;

            if (m_sequence == null)
                return;

            //Reset of all the rows to Assigned
            for (int i = 0; i < m_sequence.Rows.Count; i++)
            {
                m_sequence.Rows[i].Status = SequenceRow.RowStatus.Assigned;
            }

        }

        /// <summary>
        /// This methof take the input sequence and set as the active sequence
        /// </summary>
        /// <param name="sequence"></param>
        public static bool SetSequenceAsActive(Sequence sequence, ref string errMsg, bool force = false)
        { 

            // The sequence can be replaced only while the instrument is idle, unless force is set.
            if (ACA3700StateMachineController.Status != ACA3700StateMachine.SMStatus.Idle && !force)
            {
                errMsg = LocalizedStrings.GetLocalizedString("SYS_NOT_IDLE_STATE");
                return false;
            }

            

            // An empty or null sequence is rejected before anything is saved.
            if (sequence == null || sequence.Rows.Count <= 0)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_EMPTY_SEQ_CANNOT_BE_ACTIVE_SEQ");
                return false;
            }

            errMsg = "";

            Sequence newSequence = ConvertToActiveSequence(sequence);

            // The new sequence becomes active only after it is saved, so a failed save leaves the
            // previous active sequence in place.
            if (!Sequence.SaveActiveSequence(newSequence, ref errMsg))
            {
                return false;
            }
            Sequence = newSequence;

            //this Method adds handler for Row components that would trigger sequence changed throughout the application
            Sequence.AddChangeHandlersToRows();
          
            //trigger the on selection event
            if (OnActiveSequenceChanged != null)
                OnActiveSequenceChanged(null, Sequence);

            //Clear Dirty Flag
            IsDirty = false;

            return true;


        }


        /// <summary>
        /// Each CH row becomes NumReps pairs of rows: a high check (OC) and a zero check (OZ) at
        /// the configured zero vial, each run twice. Every other row is copied as it is. RowId is
        /// 1-based and counts the output rows in order. GroupId is the 1-based position of the
        /// source row. For example, [CH with 2 reps, sample] gives rows 1 to 4 in group 1 (OC, OZ,
        /// OC, OZ) and row 5 in group 2.
        /// </summary>
        private static Sequence ConvertToActiveSequence(Sequence sequence)
        {
            Sequence activeSequence = new Sequence();

            activeSequence.SequenceName = sequence.SequenceName;
            activeSequence.LastModifiedOn = sequence.LastModifiedOn;
            activeSequence.CreatedOn = sequence.CreatedOn;
            var rows = sequence.Rows;
            int count = rows.Count;
            int group = 1;
            for (int i = 0; i < count; i++)
            {
                var row = rows[i];
                if (row.SampleType == SampleType.CH)
                {

                    for (int j = 0; j < row.NumReps; j++)
                    {
                        var originalRow = new SequenceRow(row);
                        originalRow.SampleType = SampleType.OC;
                        originalRow.NumReps = 2;
                        originalRow.SampleName = "CO (High)";
                        originalRow.RowId = activeSequence.Rows.Count + 1;
                        originalRow.GroupId = group;
                        activeSequence.Rows.Add(originalRow);

                        originalRow = new SequenceRow(row);
                        originalRow.SampleType = SampleType.OZ;
                        originalRow.NumReps = 2;
                        originalRow.SampleName = "CO (Zero)";
                        originalRow.VialPosition = ACA3700IniConfig.CoZeroVial;
                        originalRow.RowId = activeSequence.Rows.Count + 1;
                        originalRow.GroupId = group;
                        activeSequence.Rows.Add(originalRow);
                    }
                }
                else
                {
                    var originalRow = new SequenceRow(row);
                    originalRow.RowId = activeSequence.Rows.Count + 1;
                    originalRow.GroupId = group;
                    activeSequence.Rows.Add(originalRow);
                }
                group += 1;
            }

            return activeSequence;
        }

        /// <summary>
        /// Returns the first row in Processing status, or -1 when no row is running.
        /// </summary>
        public static int GetProcessingRowIndex()
        {
            for (int i = 0; i < Sequence.Rows.Count; i++)
            {
                if (Sequence.Rows[i].Status == SequenceRow.RowStatus.Processing)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// This returns the number of Processed rows minus one, not the position of a particular
        /// row. For example, three Processed rows give 2, and none gives -1.
        /// </summary>
        public static int GetProcessedRowIndex()
        {
            int lastProcessedRowIndex = -1;
            for (int i = 0; i < Sequence.Rows.Count; i++)
            {
                if (Sequence.Rows[i].Status == SequenceRow.RowStatus.Processed)
                    lastProcessedRowIndex += 1;
            }
            return lastProcessedRowIndex;
        }

        /// <summary>
        /// This method adds another sample to the active sequence
        /// with the data from the last rwo element in the active sequence
        /// </summary>
        /// <returns></returns>
        public static bool AddSample()
        {
            GetProcessingRowIndex();
            SequenceRow newSample = Sequence.AddNewRow();

            if (newSample != null)
            {
                TriggerSequenceChanged();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Property used to control the ability to add new rows
        /// to the current sequence. Used when a run is in progress
        /// to prevent someone from adding new rows the list that
        /// is beined iterated over.
        /// </summary>
        public static bool CanAddNewRow
        {
            set
            {
                // This sets a static flag on the Sequence type, so it affects every sequence, not
                // only the active one.
                TALRARIO.Model.Sequence.Sequence.CanAddNewRow = value;
            }
        }
        /// <summary>
        /// This method is used to insert a row between other rows in the active sequence
        /// </summary>
        /// <param name="positionsOfSelectedRow"></param>
        public static bool InsertSample(List<int> positionsOfSelectedRow)
        {
            bool rtn = Sequence.InsertNewRow(positionsOfSelectedRow);
            if (rtn)
                TriggerSequenceChanged();

            return rtn;
        }

        /// <summary>
        /// This method is used to copy a selected row
        /// to the Clipboard for later Paste
        /// </summary>
        public static bool CopySample(List<int> positionsOfSelectedRow)
        {
            return Sequence.CopySample(positionsOfSelectedRow);
        }

        /// <summary>
        /// This method is used to Paste the earlier copied data
        /// to the positions specified
        /// </summary>
        /// <param name="positionsOfSelectedRow"></param>
        public static bool PasteSample(List<int> positionsOfSelectedRow)
        {
            bool rtn = Sequence.PasteCopiedRow(positionsOfSelectedRow);
            if (rtn)
                TriggerSequenceChanged();

            return rtn;
        }


        /// <summary>
        /// This method is used to delete the selected rows in the active sequence
        /// </summary>
        /// <param name="positionsOfSelectedRow"></param>
        public static bool DeleteSample(List<int> positionsOfSelectedRow)
        {
            bool rtn = Sequence.DeleteSelectedRows(positionsOfSelectedRow);
            if (rtn)
                TriggerSequenceChanged();

            return rtn;
        }

        /// <summary>
        /// This method is used to move the selected rows in the active sequence upwards
        /// </summary>
        /// <param name="positionsOfSelectedRow"></param>
        public static bool MoveUpSample(List<int> positionsOfSelectedRow)
        {
            bool rtn = Sequence.MoveUpSamplePosition(positionsOfSelectedRow);
            if (rtn)
                TriggerSequenceChanged();

            return rtn;
        }

        /// <summary>
        /// This method is used to move the selected rows in the active sequence downwards
        /// </summary>
        /// <param name="positionsOfSelectedRow"></param>
        public static bool MoveDownSample(List<int> positionsOfSelectedRow)
        {
            bool rtn = Sequence.MoveDownSamplePosition(positionsOfSelectedRow);
            if (rtn)
                TriggerSequenceChanged();

            return rtn;
        }

        /// <summary>
        /// This methos is invoked for each line run. If the CurrentRowIndex is -1 it will be initialized, and the first row with the specified replicates will be taken.
        /// If there are no more replicates for the current row the index will be
        /// incremented to take the next row
        /// </summary>
        /// <returns></returns>
        public static bool Advance()
        {
            bool bRetVal = true;

            int IndexIteration = m_nCurrentRowIndex;

            // The row moves on only from the start position (-1) or after its last replicate;
            // otherwise only the replicate count goes up.
            if ((m_nCurrentRowIndex == -1) || (m_nCurrentRowIndex >= 0 &&
                                                m_nCurrentRowIndex < m_sequence.Rows.Count &&
                                                 m_nCurrentReplicate >= m_sequence.Rows[m_nCurrentRowIndex].NumReps))
            {
                m_nCurrentReplicate = 0;
                IndexIteration++;
                m_nCurrentRowIndex++;
            }
            m_nCurrentReplicate++;

            if (IndexIteration >= 0 && IndexIteration < m_sequence.Rows.Count)
            {
                SequenceRow currentRow = m_sequence.Rows[IndexIteration];

                m_currentSequenceRow = currentRow;
                currentRow.Status = SequenceRow.RowStatus.Processing;
            }
            else
            {

                bRetVal = false;

            }

            //this loop is to mark all the proceesed rows in the sequence 
            //to processsed status
            for (int i = 0; i < IndexIteration; i++)
            {
                m_sequence.Rows[i].Status = SequenceRow.RowStatus.Processed;
            }

            ActiveSequence.TriggerSequenceChanged();

            return bRetVal;

        }

        /// <summary>
        /// Listeners get null as the sender and the current sequence, which may be null.
        /// </summary>
        public static void TriggerSequenceChanged()
        {
            if (OnActiveSequenceChanged != null)
                OnActiveSequenceChanged(null, m_sequence);
        }
        #endregion

    }
}
