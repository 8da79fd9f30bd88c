/*
 * Holds an editable list of sample rows and keeps that list ordered and numbered as rows are
 * added, moved, pasted and deleted. Rows are kept in ascending GroupId order, and each edit goes
 * through RemoveGroup and AddGroup, which shift the other groups' ids and then renumber every
 * RowId from 1. Static methods load and save sequences as binary files in one folder per
 * instrument, and loading attaches row change handlers so that edits to a row are raised as
 * OnSequenceChanged. Copy and paste use the clipboard: internal copies are written as
 * comma-separated text, and cells pasted from a spreadsheet are checked and turned into the same
 * text before being parsed back into rows.
 */
using System;
using System.Collections.Generic;
using SyviRix;
using RSTReader;
using FileDbHandler;
using CommonUtils;
using static TALRARIO.View.UserPreference;
using System.Windows;
using System.Windows.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Globalization;

namespace TALRARIO.Model.Sequence
{
    /// <summary>
    /// A serializable sequence of sample rows. Rows sharing a GroupId form one block that moves,
    /// inserts and deletes as a unit.
    /// </summary>
    [Serializable]
    public class Sequence : OIC3700Data
    {
        #region fields
        /// <summary>
        /// Rows waiting to be pasted: filled by CopySample or by parsing clipboard text, and
        /// cleared by PasteCopiedRow before and after each paste.
        /// </summary>
        private List<SequenceRow> sequenceTobeCopied = new List<SequenceRow>();
        private List<int> lstSelectedRows = new List<int>();

        private string m_sequenceName = null;

        /// <summary>
        /// Kept sorted by GroupId, with RowId equal to the 1-based index; AddGroup, GetMaxGroupId
        /// and IsEndBlock all depend on this order.
        /// </summary>
        private List<SequenceRow> m_rows = new List<SequenceRow>();
        public List<SequenceRow> SequenceTobeCopied
        {
            set
            {
                sequenceTobeCopied = value;
            }
            get
            {
                return sequenceTobeCopied;
            }
        }
        public List<SequenceRow> Rows
        {
            set
            {
                m_rows = value;
            }
            get
            {
                return m_rows;
            }
        }
        public List<int> SelectedRows
        {
            set
            {
                lstSelectedRows = value;
            }
            get
            {
                return lstSelectedRows;
            }
        }

        /// <summary>
        /// Set by MoveSamplePosition to the position a row was swapped from; cleared to 0 by
        /// Initialize.
        /// </summary>
        private int m_nCurrentRow;
        /// <summary>
        /// Set by TriggerOnSequenceChanged for every change except one to a row's Status.
        /// </summary>
        private bool m_IsSequenceChanged = false;
        private DateTime m_createdOn;
        private DateTime m_lastModifiedOn;
        /// <summary>
        /// Shared by all sequences and set once by the static constructor; every load, save, list
        /// and delete path is built from it.
        /// </summary>
        private static string m_sequenceFolderPath = null;
        /// <summary>
        /// Next vial number handed to pasted rows with an empty Cup cell; seeded from maxVial at
        /// the start of each external paste and advanced by GetSampleVialNumber.
        /// </summary>
        private int newVial;

        #endregion //fields

        #region properties

        public string SequenceName
        {
            set
            {
                m_sequenceName = value;
                OnPropertyChanged("SequenceName");
            }
            get
            {
                return m_sequenceName;
            }
        }

        public DateTime CreatedOn
        {
            set
            {
                m_createdOn = value;
                OnPropertyChanged("CreatedOn");
            }
            get
            {
                return m_createdOn;
            }
        }

        public DateTime LastModifiedOn
        {
            set
            {
                m_lastModifiedOn = value;
                OnPropertyChanged("LastModifiedOn");
            }
            get
            {
                return m_lastModifiedOn;
            }
        }

        public int CurrentRow
        {
            get { return m_nCurrentRow; }
            set { m_nCurrentRow = value; }
        }

        public bool IsSequenceChanged
        {
            get
            {
                return m_IsSequenceChanged;
            }
            set
            {
                m_IsSequenceChanged = value;
            }
        }

        public static string SequenceFolderPath
        {
            set { m_sequenceFolderPath = value; }
            get { return m_sequenceFolderPath; }
        }

        /// <summary>
        /// When false, AddNewRow refuses to add a row after a last row that is Processing or
        /// Processed.
        /// </summary>
        public static bool CanAddNewRow { get; set; }
        #endregion //properties

        #region events

        /// <summary>
        /// Raised with the name of the changed property, or "Rows" when the row list itself
        /// changed.
        /// </summary>
        public event _OnSequenceChanged OnSequenceChanged;
        /// <summary>
        /// Asked before a row property changes; it gets the row's index in Rows and can veto the
        /// change.
        /// </summary>
        public event _CanChangeSequenceRow CanChangeSequenceRow;

        #endregion //events

        #region constructor and destructor

        public Sequence()
        {
            SequenceName = string.Empty;
            CreatedOn = DateTime.Now;
            LastModifiedOn = DateTime.Now;
        }

        /// <summary>
        /// copy from constructor
        /// </summary>
        /// <param name="copyFrom"></param>
        public Sequence(Sequence copyFrom)
        {
            // The copy runs through CopyFrom, so the new sequence gets its own row objects, each
            // already wired to this sequence's change handlers.
            CopyFrom(copyFrom);
        }

        /// <summary>
        /// copy from function
        /// </summary>
        /// <param name="copyFrom"></param>
        public void CopyFrom(Sequence copyFrom)
        {
            // The base data is copied first; the name, dates and rows follow.
            base.CopyFrom(copyFrom);

            SequenceName = copyFrom.SequenceName;
            CreatedOn = copyFrom.CreatedOn;
            LastModifiedOn = copyFrom.LastModifiedOn;

            // Handlers are taken off the old rows before the list is cleared, so rows that leave
            // this sequence no longer raise changes into it.
            if (Rows != null)
            {
                foreach (SequenceRow row in Rows)
                    RemoveChangeHandler(row);
            }

            Rows.Clear();
            foreach (SequenceRow rw in copyFrom.Rows)
            {
                // Each row is rebuilt with SequenceRow's copy constructor, so edits to the new
                // rows do not go through the source sequence's handlers.
                SequenceRow row = new SequenceRow(rw);
                Rows.Add(row);

                AddChangeHandler(row);
            }
        }

        /// <summary>
        /// Restores the name, dates and rows written by GetObjectData under the same keys; no
        /// change handlers are attached here, which is why Load calls AddChangeHandlersToRows
        /// afterwards.
        /// </summary>
        public Sequence(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            SequenceName = (string)info.GetValue("SequenceName", typeof(string));
            CreatedOn = (DateTime)info.GetValue("CreatedOn", typeof(DateTime));
            LastModifiedOn = (DateTime)info.GetValue("LastModifiedOn", typeof(DateTime));
            Rows = (List<SequenceRow>)(info.GetValue("Rows", typeof(List<SequenceRow>)));
        }

        /// <summary>
        /// Writes the keys the deserialization constructor reads back; a key renamed on one side
        /// must be renamed on the other.
        /// </summary>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("SequenceName", SequenceName);
            sInfo.AddValue("CreatedOn", CreatedOn);
            sInfo.AddValue("LastModifiedOn", LastModifiedOn);
            sInfo.AddValue("Rows", Rows);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Rows are cleared but their handlers are not detached.
            Rows.Clear();

            m_nCurrentRow = 0;

            sequenceTobeCopied.Clear();
            m_sequenceName = string.Empty;
            lstSelectedRows.Clear();
        }

        /// <summary>
        /// static constructor
        /// </summary>
        static Sequence()
        {
            // Runs before any static member is used, so every file path below is rooted in this
            // instrument's "Sequence" folder; the folder is checked through ValidateDirectory
            // before the first load or save.
            SequenceFolderPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Sequence";
            GenUtil.ValidateDirectory(SequenceFolderPath);
        }

        ~Sequence()
        {
            //Dispose of unmanaged resources.
            Dispose(false);
        }

        #endregion //constructor and destructor

        #region public methods

        /// <summary>
        /// Load sequence function
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sequence"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool LoadActiveSequence(out Sequence sequence, ref string errMsg)
        {
            // The active sequence has a fixed file name and the ".aseq" extension, which keeps it
            // out of the "*.seq" list from GetSequenceNames.
            return Load(SequenceFolderPath + "\\ActiveSequence.aseq", out sequence, ref errMsg);
        }

        public static bool LoadSequence(string sequenceName, out Sequence sequence, ref string errMsg)
        {
            // Named sequences are stored as "<folder>\<name>.seq".
            return Load(SequenceFolderPath + "\\" + sequenceName + ".seq", out sequence, ref errMsg);
        }

        /// <summary>
        /// Returns true only when the file loads, holds at least one object, and that object casts
        /// to Sequence. A load failure, an empty file or a failed cast gives false with sequence
        /// null; an exception also puts its message in errMsg.
        /// </summary>
        public static bool Load(string fileName, out Sequence sequence, ref string errMsg)
        {
            sequence = null;
            bool ret = true;
            try
            {
                BinaryData seqData = new BinaryData(fileName);
                if (!seqData.Load(ref errMsg))
                {
                    ret = false;
                }
                else
                {
                    if (seqData.DataList.Count <= 0)
                        ret = false; // No data retrieved
                    else
                    {
                        // Only the first stored object is used; any others in the file are
                        // ignored.
                        sequence = (Sequence)seqData.DataList[0];
                    }
                }

                if (ret == false || sequence == null)
                {
                    ret = false;
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                ret = false;
            }

            // Deserialized rows have no handlers, so they are attached here; without this, row
            // edits would not raise OnSequenceChanged or reach CanChangeSequenceRow.
            if (ret == true && sequence != null)
            {
                // Add change events for new seq loaded
                sequence.AddChangeHandlersToRows();
            }

            if (sequence != null)
            {
                // A freshly loaded sequence starts clean, so setting properties during
                // deserialization does not count as an unsaved edit.
                sequence.IsDirty = false;
            }

            return ret;
        }

        /// <summary>
        /// Save sequence function
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sequence"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool SaveActiveSequence(Sequence sequence, ref string errMsg)
        {
            return SaveSequence(SequenceFolderPath + "\\ActiveSequence.aseq", sequence, ref errMsg);
        }

        public static bool SaveSequence(Sequence sequence, ref string errMsg)
        {
            // The file name comes from SequenceName, so saving under a new name writes a new file
            // and leaves the old one in place.
            bool ret = SaveSequence(SequenceFolderPath + "\\" + sequence.SequenceName + ".seq", sequence, ref errMsg);

            // Names are compared with ToUpper, so "Run1" and "RUN1" count as the active sequence.
            if (ret == true && ActiveSequence.Sequence != null
                && sequence.SequenceName.ToUpper() == ActiveSequence.Sequence.SequenceName.ToUpper())
            {
                // IF active sequence saved again, then save it as active sequence also
                ActiveSequence.IsDirty = true;
            }
            return ret;
        }

        public static bool SaveSequence(string fileName, Sequence sequence, ref string errMsg)
        {
            // Every row must pass SequenceRow.IsValid; otherwise nothing is written and errMsg
            // gets the localized message.
            if (!sequence.IsValid())
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_DATA_NOT_IN_SEQ");
                return false;
            }

            try
            {
                BinaryData seqData = new BinaryData(fileName, sequence);

                // The BinaryData result is returned; an exception is turned into errMsg and false.
                return seqData.Save(ref errMsg);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return false;
        }

        public static bool GetSequenceNames(out string[] sequenceNames, ref string errMsg)
        {
            sequenceNames = null;

            try
            {
                // The names come from the "*.seq" files in the sequence folder, so the active
                // ".aseq" file is not listed.
                sequenceNames = GenUtil.GetFileNames(SequenceFolderPath, "*.seq");
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }

            return true;
        }

        public static bool DeleteSequence(string sequenceName, ref string errMsg)
        {
            try
            {
                // Only the named ".seq" file is deleted; the active sequence file is untouched
                // even when it has the same name.
                GenUtil.DeleteFile(SequenceFolderPath + "\\" + sequenceName + ".seq");
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a row at the end as a new group of its own. When the last row is Processing or
        /// Processed, the static CanAddNewRow gate decides, and null means no row was added.
        /// </summary>
        public SequenceRow AddNewRow()
        {
            if (Rows.Count > 0)
            {
                if (Rows[Rows.Count - 1].Status == SequenceRow.RowStatus.Processing || Rows[Rows.Count - 1].Status == SequenceRow.RowStatus.Processed)
                    // dont add previous sequence available, allow to add new sequence only after first sequence analysis completed. Temporarily added.
                {
                    if (CanAddNewRow)
                        return AddNewSample();
                    else
                        return null;
                }
            }
            return AddNewSample();
        }

        /// <summary>
        /// The new row gets RowId = count + 1 and the last row's GroupId + 1. With rows in groups
        /// 1, 2, 2, the new row is RowId 4 in group 3.
        /// </summary>
        SequenceRow AddNewSample()
        {
            // Add new sequence row
            SequenceRow seqRow = new SequenceRow();

            seqRow.RowId = Rows.Count + 1;

            int nGroupId = 1;
            if (Rows.Count > 0)
                nGroupId = Rows[Rows.Count - 1].GroupId + 1;

            seqRow.GroupId = nGroupId;
            // For an empty sequence the vial position and default sample name are left as
            // SequenceRow sets them; otherwise the vial is one past the highest vial below 900.
            if (Rows.Count > 0)
            {
                seqRow.VialPosition = FindMaxVialPositionInSequenceRows() + 1;
                if (seqRow.VialPosition < 101)
                    seqRow.VialPosition = 101;
                seqRow.SetDefaultSampleName();
            }
            seqRow.CupType = OnlineActiveConfig.ConfigData.SamplerSettings.CupType;
            Rows.Add(seqRow);

            AddChangeHandler(seqRow);

            // Raised as "Rows" because the list changed, which also marks the sequence changed.
            TriggerOnSequenceChanged("Rows");

            return seqRow;
        }

        /// <summary>
        /// Appends an imported row as its own new group. It is refused only while the last row is
        /// Processing; the CanAddNewRow gate in AddNewRow does not apply here.
        /// </summary>
        public SequenceRow AddNewImportedRow(SequenceRow sampleList)
        {
            if (Rows.Count > 0)
            {
                if (Rows[Rows.Count - 1].Status == SequenceRow.RowStatus.Processing)
                {
                    return null;
                }
            }

            // Add new sequence row
            SequenceRow seqRow = new SequenceRow();

            seqRow.RowId = Rows.Count + 1;

            int nGroupId = 1;
            if (Rows.Count > 0)
                nGroupId = Rows[Rows.Count - 1].GroupId + 1;

            seqRow.GroupId = nGroupId;
            if (Rows.Count > 0)
            {
                seqRow.VialPosition = FindMaxVialPositionInSequenceRows() + 1;
                if (seqRow.VialPosition < 101)
                    seqRow.VialPosition = 101;
                seqRow.SetDefaultSampleName();
            }
            seqRow.CupType = OnlineActiveConfig.ConfigData.SamplerSettings.CupType;


            // Only RowId and GroupId are taken from the scratch row. The imported row keeps its
            // own vial position, sample name and cup type, because seqRow is then replaced by
            // sampleList.
            sampleList.RowId = seqRow.RowId;
            sampleList.GroupId = seqRow.GroupId;
            seqRow = sampleList;

            Rows.Add(sampleList);

            AddChangeHandler(sampleList);

            TriggerOnSequenceChanged("Rows");

            return seqRow;
        }

        /// <summary>
        /// Reads the last row's GroupId, which is the largest only because Rows stays sorted by
        /// group; returns 0 for an empty sequence, so a paste into it starts at group 1.
        /// </summary>
        private int GetMaxGroupId()
        {
            if (Rows.Count <= 0)
                return 0;

            int nMaxGroupId = Rows[Rows.Count - 1].GroupId;
            return nMaxGroupId;
        }

        /// <summary>
        /// Inserts at a raw index and renumbers RowIds. GroupIds are left as they are, so the
        /// caller has to keep the group order, and no change event is raised.
        /// </summary>
        public bool InsertRow(SequenceRow seqRow, int pos)
        {
            Rows.Insert(pos, seqRow);
            SetRowIdOfSequences();

            return true;
        }

        /// <summary>
        /// Puts one new row in front of the selected row's group as a group of its own. It needs
        /// exactly one selected index in range, and the selected group's first row must not be
        /// Processing or Processed.
        /// </summary>
        public bool InsertNewRow(List<int> positionsOfSelectedRow)
        {
            if (positionsOfSelectedRow.Count != 1) //depends on selection mode of grid, its gona be not 1
                return false;

            int pos = positionsOfSelectedRow[0];
            if (pos < 0 || pos >= Rows.Count)
                return false;

            SequenceRow.RowStatus groupStatus = GetGroupStatus(Rows[pos].GroupId, true);
            if (groupStatus == SequenceRow.RowStatus.Processed || groupStatus == SequenceRow.RowStatus.Processing)
                return false;

            List<SequenceRow> rowsToAdd = new List<SequenceRow>();
            SequenceRow row = new SequenceRow();
            rowsToAdd.Add(row);

            // Rows[pos] exists at this point, so this branch always runs: the row gets the next
            // vial after the highest one below 900, plus a default name.
            if (Rows.Count > 0)
            {
                row.VialPosition = FindMaxVialPositionInSequenceRows() + 1;
                row.SetDefaultSampleName();
            }
            row.CupType = OnlineActiveConfig.ConfigData.SamplerSettings.CupType;

            // AddGroup gives the new row the selected group's id and moves that group and every
            // later one up by one, so the new row sits just before them.
            AddGroup(Rows[pos].GroupId, rowsToAdd);

            TriggerOnSequenceChanged("Rows");

            return true;
        }

        /// <summary>
        /// Gives a row the next free vial number, a default sample name and the configured cup
        /// type; vial and name are set only when the sequence already has rows.
        /// </summary>
        public void SetDefultSampleIfSampleRowisEmpty(ref SequenceRow RowInsertion)
        {
            if (Rows.Count > 0)
            {
                RowInsertion.VialPosition = FindMaxVialPositionInSequenceRows() + 1;
                RowInsertion.SetDefaultSampleName();
            }
            RowInsertion.CupType = OnlineActiveConfig.ConfigData.SamplerSettings.CupType;
        }

        /// <summary>
        /// Uses the same selection and status checks as InsertNewRow, but inserts the given rows in
        /// front of the selected group; consecutive rows in sampleList that share a GroupId stay
        /// together as one new group.
        /// </summary>
        public bool PassNewRow(List<int> positionsOfSelectedRow, List<SequenceRow> sampleList)
        {
            if (positionsOfSelectedRow.Count != 1) //depends on selection mode of grid, its gona be not 1
                return false;

            int pos = positionsOfSelectedRow[0];
            if (pos < 0 || pos >= Rows.Count)
                return false;

            SequenceRow.RowStatus groupStatus = GetGroupStatus(Rows[pos].GroupId, true);
            if (groupStatus == SequenceRow.RowStatus.Processed || groupStatus == SequenceRow.RowStatus.Processing)
                return false;

            List<SequenceRow> rowsToAdd = new List<SequenceRow>();
            SequenceRow row = new SequenceRow();
            rowsToAdd.Add(row);

            int count = Rows.Count;

            AddGroup(Rows[pos].GroupId, sampleList);

            TriggerOnSequenceChanged("Rows");

            return true;
        }

        /// <summary>
        /// Moves each selected group one place up, past the group before it. Only one selected
        /// index per group counts, and a group is skipped if it is Processing or Processed, or if
        /// the previous group's last row is.
        /// </summary>
        public bool MoveUpSamplePosition(List<int> positionsOfSelectedRow)
        {
            List<int> lstIndexes = DiscardIndexFromSameGroup(positionsOfSelectedRow);

            bool changed = false;

            for (int i = 0; i < lstIndexes.Count; i++)
            {
                int pos = lstIndexes[i];

                if (pos < 0 || pos >= Rows.Count)
                    continue;

                // A selection at index 0 cannot move. Any selected indexes that follow it one
                // after another are skipped as well, so a block pinned at the top stays in order.
                // For example, selected 0, 1 and 3: 0 and 1 are skipped and 3 is moved.
                if (lstIndexes[i] == 0) //Selected index is of first Row
                {
                    for (; i + 1 < lstIndexes.Count; i++)
                    {
                        if (lstIndexes[i] + 1 != lstIndexes[i + 1])
                        {
                            break;
                        }
                    }
                    continue;
                }

                SequenceRow selectedRow = Rows[pos];
                if (selectedRow == null || selectedRow.Status == SequenceRow.RowStatus.Processed || selectedRow.Status == SequenceRow.RowStatus.Processing)
                    continue;

                int groupId = selectedRow.GroupId;

                int previousItemGrpId = groupId - 1;

                // The previous group is searched from the end, so its status is taken from its
                // last row.
                SequenceRow.RowStatus groupStatus = GetGroupStatus(previousItemGrpId, false);

                if (groupStatus == SequenceRow.RowStatus.Processing || groupStatus == SequenceRow.RowStatus.Processed)
                    continue;

                // Get rows with that group id
                List<SequenceRow> removed = RemoveGroup(groupId);

                // Add rows with new id
                AddGroup(previousItemGrpId, removed);

                changed = true;
            }

            if (changed)
                TriggerOnSequenceChanged("Rows");

            return changed;
        }
        /// <summary>
        /// Moves each selected group one place down, past the next group. Indexes are walked from
        /// the highest down; a group is skipped when its own first row is Processing or Processed.
        /// </summary>
        public bool MoveDownSamplePosition(List<int> positionsOfSelectedRow)
        {
            List<int> lstIndexes = DiscardIndexFromSameGroup(positionsOfSelectedRow);
            bool changed = false;

            for (int i = lstIndexes.Count - 1; i >= 0; i--)
            {
                int pos = lstIndexes[i];


                if (pos < 0 || pos >= Rows.Count)
                    continue;

                // The last row cannot move down, and any selected indexes running one after
                // another just before it are skipped too, so a block at the bottom keeps its
                // order.
                if (lstIndexes[i] == (Rows.Count - 1)) //Selected index is of last element
                {
                    for (; i > 0; i--)
                    {
                        if (lstIndexes[i - 1] + 1 != lstIndexes[i])
                        {
                            break;
                        }
                    }
                    continue;
                }

                int groupId = Rows[pos].GroupId;
                int nextItemGrpId = groupId + 1;

                SequenceRow.RowStatus groupStatus = GetGroupStatus(groupId, true);

                if (groupStatus == SequenceRow.RowStatus.Processing || groupStatus == SequenceRow.RowStatus.Processed)
                    continue;

                // Get rows with that group id
                List<SequenceRow> removed = RemoveGroup(groupId);

                // Add rows with new id
                AddGroup(nextItemGrpId, removed);

                changed = true;
            }

            if (changed)
                TriggerOnSequenceChanged("Rows");

            return changed;
        }

        /// <summary>
        /// Gives the status of the first row of the group when forward is true and of the last row
        /// when it is false; NotAssigned when no row has that group id, for example group 0 when
        /// moving the first group.
        /// </summary>
        private SequenceRow.RowStatus GetGroupStatus(int groupId, bool forward)
        {
            if (forward == true)
            {
                for (int i = 0; i < Rows.Count; i++)
                {
                    if (Rows[i].GroupId == groupId)
                        return Rows[i].Status;
                }
            }
            else
            {
                for (int i = Rows.Count - 1; i >= 0; i--)
                {
                    if (Rows[i].GroupId == groupId)
                        return Rows[i].Status;
                }
            }

            return SequenceRow.RowStatus.NotAssigned;
        }

        /// <summary>
        /// DISCARD SELECTED ITEMS IF ALL FROM SAME GROUP
        /// </summary>
        /// <param name="positionsOfSelectedRow"></param>
        /// <returns></returns>
        private List<int> DiscardIndexFromSameGroup(List<int> positionsOfSelectedRow)
        {
            List<int> lstIndexes = new List<int>();
            Boolean IndexToAdd = false;

            for (int j = 0; j < positionsOfSelectedRow.Count; j++)
            {
                int cnt = 0;
                IndexToAdd = false;
                cnt = positionsOfSelectedRow[j];

                if (cnt < 0 || cnt >= Rows.Count)
                    continue;

                for (int i = 0; i < lstIndexes.Count; i++)
                {
                    if (Rows[cnt].GroupId == Rows[lstIndexes[i]].GroupId)
                    {
                        IndexToAdd = true;
                        break;
                    }
                }

                if (!IndexToAdd)
                {
                    lstIndexes.Add(cnt);
                }
            }

            return lstIndexes;
        }

        /// <summary>
        /// Removes all the rows of given group 
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        private List<SequenceRow> RemoveGroup(int groupId)
        {
            List<SequenceRow> removed = new List<SequenceRow>();

            for (int i = 0; i < Rows.Count; i++)
            {
                if (Rows[i].GroupId == groupId)
                {
                    removed.Add(Rows[i]);
                    RemoveChangeHandler(Rows[i]);
                    Rows.RemoveAt(i);

                    // The step back is needed because RemoveAt shifts the next row into index i,
                    // which would otherwise be skipped.
                    i--;
                }
                else if (Rows[i].GroupId > groupId)
                {
                    Rows[i].GroupId--;
                }
            }

            SetRowIdOfSequences();

            return removed;
        }

        /// <summary>
        /// Adds group at end of last row
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="rowsToAdd"></param>
        private void AddGroup(int groupId, List<SequenceRow> rowsToAdd)
        {
            if (rowsToAdd.Count <= 0)
                return;

            int prevGroupId = -1;

            int lastRow = Rows.Count - 1;

            for (int i = 0; i < rowsToAdd.Count; i++)
            {
                // Group boundaries come from the incoming rows' own GroupIds. Incoming rows from
                // groups 4, 4, 7 pasted at target 2 become groups 2, 2, 3.
                bool newGroup = prevGroupId == -1 || prevGroupId != rowsToAdd[i].GroupId;

                if (prevGroupId != -1 && newGroup)
                {
                    groupId++;
                }

                prevGroupId = rowsToAdd[i].GroupId;

                if (newGroup)
                {
                    lastRow = Rows.Count - 1;

                    // Walks from the end and moves every row whose id is at least the target up by
                    // one, stopping at the first lower id. For groups 1, 2, 2, 3 and target 2, the
                    // loop stops at index 0, so the insert point is 1 and the result is 1, 2
                    // (new), 3, 3, 4.
                    for (; lastRow >= 0; lastRow--)
                    {
                        if (Rows[lastRow].GroupId < groupId)
                        {
                            break;
                        }
                        Rows[lastRow].GroupId++;
                    }

                    lastRow++;
                }

                // Rows of the same incoming group go in one after another at the advancing
                // lastRow, without another walk.
                Rows.Insert(lastRow, rowsToAdd[i]);

                AddChangeHandler(rowsToAdd[i]);

                // The inserted row's own GroupId is overwritten with the target id; it was only
                // needed to find boundaries.
                Rows[lastRow].GroupId = groupId;

                lastRow++;
            }

            SetRowIdOfSequences();

            TriggerOnSequenceChanged("Rows");
        }

        /// <summary>
        /// Swaps two rows by index and records the old position in CurrentRow. GroupIds and RowIds
        /// are not updated and no change event is raised, so the caller must keep group order and
        /// numbering.
        /// </summary>
        public void MoveSamplePosition(int currentPosition, int nextPosition)
        {
            SequenceRow temp = Rows[currentPosition];
            Rows[currentPosition] = Rows[nextPosition];
            Rows[nextPosition] = temp;

            CurrentRow = currentPosition;
        }

        /// <summary>
        /// Collects the rows at the given indexes and writes them to the clipboard as text; returns
        /// false only when the list is empty.
        /// </summary>
        public bool CopySample(List<int> lstPositionToBeCopied)
        {
            if (lstPositionToBeCopied.Count == 0)
                return false;

            sequenceTobeCopied.Clear();

            for (int i = 0; i <= lstPositionToBeCopied.Count - 1; i++)
            {
                sequenceTobeCopied.Add(Rows[lstPositionToBeCopied[i]]);
            }
            MoveSelectedSamplesToClipBoard();

            return true;
        }

        void MoveSelectedSamplesToClipBoard()
        {
            // The text starts with "###" and has one line per row: 17 comma-separated fields, each
            // followed by a comma, and a CRLF. The field order must match the column indexes read
            // in PrepareSamplesToBeCopied.
            string rowToBeCopied = "###";
            for (int i = 0; i < sequenceTobeCopied.Count; i++)
            {
                // The weight is written with the invariant culture so that reading it back with
                // the invariant culture gives the same number whatever the UI culture is.
                rowToBeCopied = rowToBeCopied + sequenceTobeCopied[i].RowId.ToString() + ","
                    + sequenceTobeCopied[i].GroupId.ToString() + "," + sequenceTobeCopied[i].VialPosition.ToString() + ","
                    + sequenceTobeCopied[i].SampleId.ToString() + "," + sequenceTobeCopied[i].SampleType.ToString() + ","
                    + sequenceTobeCopied[i].NumReps.ToString() + "," + sequenceTobeCopied[i].DilFactor.ToString() + ","
                    + sequenceTobeCopied[i].CupType.ToString() + "," + sequenceTobeCopied[i].Comments.ToString() + ","
                    + sequenceTobeCopied[i].SampleName.ToString() + "," + sequenceTobeCopied[i].ManualDilution.ToString() + ","
                    + sequenceTobeCopied[i].LimsId.ToString() + "," + sequenceTobeCopied[i].BatchId.ToString() + ","
                    + sequenceTobeCopied[i].User1.ToString() + "," + sequenceTobeCopied[i].User2.ToString() + ","
                    + sequenceTobeCopied[i].User3.ToString() + "," + sequenceTobeCopied[i].Wt.ToString(CultureInfo.InvariantCulture) + ","
                    + "\r\n";
            }
            Clipboard.SetText(rowToBeCopied);
        }

        /// <summary>
        /// Parses clipboard text in the layout written by MoveSelectedSamplesToClipBoard and adds
        /// each row to sequenceTobeCopied. It returns false on a short non-empty line or when any
        /// conversion throws.
        /// </summary>
        bool PrepareSamplesToBeCopied(string strFromClipBoard)
        {
            strFromClipBoard = strFromClipBoard.Replace("###", String.Empty);
            if (strFromClipBoard != null)
            {
                // The text ends with CRLF, so the split produces a final empty element; the
                // rows[i] == "" branch skips it.
                string[] rows = System.Text.RegularExpressions.Regex.Split(strFromClipBoard, "\r\n");
                if (rows.Length == 0)
                {
                    return false;
                }

                try
                {
                    for (int i = 0; i < rows.Length; i++)
                    {
                        string[] columns = rows[i].Split(',');

                        if (columns.Length >= 6)
                        {
                            SequenceRow sample = new SequenceRow();

                            sample.RowId = Convert.ToInt32(columns[0]);
                            sample.GroupId = Convert.ToInt32(columns[1]);
                            sample.VialPosition = Convert.ToInt32(columns[2]);
                            sample.SampleId = columns[3];

                            // SampleType and CupType are parsed by enum name, so the text must use
                            // the names that ToString wrote.
                            sample.SampleType = (SampleType)Enum.Parse(typeof(SampleType), columns[4]);
                            sample.NumReps = Convert.ToInt32(columns[5]);
                            sample.DilFactor = columns[6].ToString();

                            sample.CupType = (CupTypes)Enum.Parse(typeof(CupTypes), columns[7]);
                            sample.Comments = columns[8];

                            sample.SampleName = columns[9];
                            sample.ManualDilution = Convert.ToString(columns[10], CultureInfo.InvariantCulture);

                            sample.LimsId = columns[11];

                            sample.BatchId = columns[12];
                            sample.User1 = columns[13];
                            sample.User2 = columns[14];

                            sample.User3 = columns[15];
                            sample.Wt = Convert.ToDouble(columns[16], CultureInfo.InvariantCulture);
                            sequenceTobeCopied.Add(sample);
                        }
                        else if (rows[i] == "")
                        {
                            continue;
                        }
                        else
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    string m = ex.Message;
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// True whenever the clipboard holds any text; whether that text holds rows is only known
        /// after parsing.
        /// </summary>
        public bool IsCopiedToClipboard()
        {
            return Clipboard.ContainsText();
        }

        /// <summary>
        /// The separator argument is not used; the clipboard is always parsed as comma-separated
        /// lines.
        /// </summary>
        public bool IsRowCopied(string separator)
        {
            string strFromClipBoard = "";
            if (IsCopiedToClipboard())
            {
                strFromClipBoard = Clipboard.GetData(DataFormats.Text).ToString();
                return PrepareSamplesToBeCopied(strFromClipBoard);
            }
            return false;
        }

        /// <summary>
        /// Pastes the clipboard rows either after the last group (no selection) or in front of the
        /// single selected row's group. More than one selection returns false without pasting.
        /// </summary>
        public bool PasteCopiedRow(List<int> lstPositionsOfPaste)
        {
            // The buffer is cleared first because parsing only appends to it.
            SequenceTobeCopied.Clear();
            string strFromClipBoard = "";
            if (IsCopiedToClipboard())
            {
                strFromClipBoard = Clipboard.GetData(DataFormats.Text).ToString();
                PrepareSamplesToBeCopied(strFromClipBoard);
            }
            SelectedRows.Clear();
            if (lstPositionsOfPaste.Count == 0) //ADD ON BOTTOM OF LIST
            {
                // Appended as new groups starting one past the last group id; with no rows at all
                // they start at group 1.
                AddGroup((1 + GetMaxGroupId()), SequenceTobeCopied);
            }

            else if (lstPositionsOfPaste.Count > 1) //depends on selection mode of grid, its gona be not more than 1
                return false;

            else
            {
                int pos = lstPositionsOfPaste[0];

                // The copied rows' own RowIds are ignored; AddGroup uses their GroupIds only to
                // keep rows that were copied from one group together.
                AddGroup(Rows[pos].GroupId, SequenceTobeCopied);
            }
            SequenceTobeCopied.Clear();
            TriggerOnSequenceChanged("Rows");
            return true;
        }

        /// <summary>
        /// Deletes every group that has a selected row.
        /// </summary>
        public bool DeleteSelectedRows(List<int> positionsOfSelectedRow)
        {
            List<int> lstIndexes = DiscardIndexFromSameGroup(positionsOfSelectedRow);

            if (lstIndexes.Count <= 0)
                return false;

            // Indexes are sorted and removed from highest to lowest, so each removal shifts only
            // rows after the ones still to be handled and the remaining indexes still point at
            // their rows.
            lstIndexes.Sort();

            for (int i = (lstIndexes.Count - 1); i >= 0; i--)
            {
                int pos = lstIndexes[i];

                if (pos < 0 || pos >= Rows.Count)
                    continue;

                RemoveGroup(Rows[pos].GroupId);
            }
            return true;
        }

        /// <summary>
        /// Returns the highest vial position above 100 and below 900, or 100 if there is none, so
        /// the caller's + 1 is at least 101. Rows at 101, 105 and 950 give 105.
        /// </summary>
        private int FindMaxVialPositionInSequenceRows()
        {
            int maxPos = 100;
            foreach (SequenceRow rw in Rows)
            {
                if (rw.VialPosition < 900 && rw.VialPosition > maxPos) maxPos = rw.VialPosition;
            }
            return maxPos;
        }

        /// <summary>
        /// RowId is the 1-based index in Rows; every structural change calls this to keep that
        /// true.
        /// </summary>
        private void SetRowIdOfSequences()
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                Rows[i].RowId = i + 1;
            }
        }

        /// <summary>
        /// Takes a 1-based RowId and tells whether that row ends its group. Any id at or past the
        /// row count counts as the end, and 0 or less counts as not the end.
        /// </summary>
        public bool IsEndBlock(int seqRowId)
        {
            if (seqRowId >= Rows.Count)
                return true;
            if (seqRowId <= 0)
                return false;

            // RowId 3 compares Rows[2] with Rows[3], the rows with RowIds 3 and 4; different
            // GroupIds mean row 3 closes its block.
            int a = seqRowId - 1;
            int b = a + 1;

            return Rows[a].GroupId != Rows[b].GroupId;
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Called after Load because deserialized rows come without handlers. Calling it on rows
        /// that are already wired would subscribe them twice.
        /// </summary>
        public void AddChangeHandlersToRows()
        {
            if (Rows != null)
            {
                for (int i = 0; i < Rows.Count; i++)
                    AddChangeHandler(Rows[i]);
            }
        }

        private void AddChangeHandler(SequenceRow row)
        {
            row.PropertyChanged += new PropertyChangedEventHandler(row_PropertyChanged);
            row.CanChangeProperty += new CanChangePropertyEventHandler(row_CanChangeProperty);
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal when they have the
        /// same method and target.
        /// </summary>
        private void RemoveChangeHandler(SequenceRow row)
        {
            row.PropertyChanged -= new PropertyChangedEventHandler(row_PropertyChanged);
            row.CanChangeProperty -= new CanChangePropertyEventHandler(row_CanChangeProperty);
        }

        /// <summary>
        /// On an explicit dispose, every buffered and live row is disposed and both lists are
        /// emptied; on a finalizer call only the base is disposed, since the rows may already be
        /// finalized.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!base.IsDisposed)
            {
                if (Disposing)
                {

                    if (sequenceTobeCopied != null)
                    {
                        for (int i = 0; i < sequenceTobeCopied.Count; i++)
                        {
                            if (sequenceTobeCopied[i] != null)
                                sequenceTobeCopied[i].Dispose();
                        }
                        sequenceTobeCopied.Clear();
                    }

                    if (m_rows != null)
                    {
                        for (int i = 0; i < m_rows.Count; i++)
                        {
                            if (m_rows[i] != null)
                                m_rows[i].Dispose();
                        }
                        m_rows.Clear();
                    }
                }
            }
            base.Dispose(Disposing);
        }
        #endregion private methods

        #region EventHandlers

        /// <summary>
        /// Forwards any row property change as a sequence change under the same property name.
        /// </summary>
        private void row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TriggerOnSequenceChanged(e.PropertyName);
        }

        private void TriggerOnSequenceChanged(string propertyName)
        {
            if (OnSequenceChanged != null)
                OnSequenceChanged(this, propertyName);

            // Status changes are excluded, so a row's progress does not mark the sequence as
            // changed.
            if (propertyName != "Status")
                IsSequenceChanged = true;
        }

        /// <summary>
        /// Allow changes in sequence only if changed property value is different from the old value.
        /// </summary>
        private bool row_CanChangeProperty(object sender, string name, object oldValue, object newValue)
        {
            if (oldValue.Equals(newValue))
                return false;

            if (CanChangeSequenceRow != null)
            {
                SequenceRow row = sender as SequenceRow;
                if (row != null)
                {
                    // The subscriber gets the row's current index in Rows, which is -1 if the row
                    // is no longer in the list.
                    int i = Rows.IndexOf(row);

                    return CanChangeSequenceRow(sender, i, name, oldValue, newValue);
                }
            }

            // Without a subscriber, any change to a different value is allowed.
            return true;
        }

        #endregion EventHandlers

        /// <summary>
        /// Sums NumReps over all rows; an empty sequence gives 0.
        /// </summary>
        public int GetTotalReplicateCount()
        {
            int cnt = 0;
            for (int i = 0; i < m_rows.Count; i++)
            {
                cnt += m_rows[i].NumReps;
            }
            return cnt;
        }

        /// <summary>
        /// An empty sequence counts as valid, so it can be saved.
        /// </summary>
        public bool IsValid()
        {
            foreach (SequenceRow row in m_rows)
            {
                if (!row.IsValid())
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Prepare sample data from the text copied from excel and also execute all the validations.
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="maxVial"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public string PrepareSampleDataForExternalPaste(List<ResultField> fields, int maxVial)
        {
            List<string> sampleList = new List<string>();
            List<ImportSampleModel> singleRowData = new List<ImportSampleModel>();
            string dataModel = string.Empty;

            string clipText = Clipboard.GetText();

            int index = 0;

            string[] rows = Regex.Split(clipText, "\r\n");

            // Blank Cup cells are numbered from maxVial upward during this paste; maxVial 120
            // gives 120, 121 and so on.
            newVial = maxVial;

            try
            {
                for (int i = 0; i < rows.Length; i++)
                    {
                        // Empty lines and lines holding only tabs, as spreadsheets often add at
                        // the end, are skipped and do not fail.
                        if (string.IsNullOrEmpty(rows[i]) || (CheckIfContainsOnlySeparator(rows[i])))
                        {
                            continue;
                        }

                        string[] rowData = rows[i].Split("\t".ToCharArray());
                        // A row with more cells than there are fields is refused outright; fewer
                        // cells are allowed, and the missing fields take defaults.
                        if ((rowData.Length == 0) || (rowData.Length > fields.Count))
                        {
                            throw new Exception("There are not enough columns to accept the information that you're trying to paste.");
                        }

                        singleRowData = new List<ImportSampleModel>();

                        for (int fieldCount = 0; fieldCount < rowData.Length; fieldCount++)
                        {
                            index = fields.FindIndex(a => a.DisplayIndex == fieldCount);

                            singleRowData.Add(new ImportSampleModel()
                            {
                                ResultField = fields[index],
                                FieldValue = rowData[fieldCount],
                                TempResultName = fields[index].PropertyName
                            });
                        }
                        // Each line is checked and converted on its own, so one bad cell ends the
                        // whole paste with that cell's message.
                        sampleList.Add(PrepareSampleTextFromImportModel(singleRowData));
                    }

                if (sampleList.Any())
                {
                    foreach (string sample in sampleList)
                    {
                        // Lines are joined with Environment.NewLine, which is CRLF on Windows and
                        // matches the split in PrepareSamplesToBeCopied.
                        dataModel += sample + System.Environment.NewLine;
                    }
                    return dataModel;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return string.Empty;
        }

        /// <summary>
        /// True when nothing but tab characters is left after all tabs are removed.
        /// </summary>
        private bool CheckIfContainsOnlySeparator(string line)
        {
            //contain only "\t"
            if (string.IsNullOrEmpty(line.Replace("\t", string.Empty)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the 17 fields in the clipboard column order, each followed by a comma. "1,1,"
        /// fills RowId and GroupId, which a paste does not use. Dilution, manual dilution and User3
        /// are always left empty.
        /// </summary>
        private string PrepareSampleTextFromImportModel(List<ImportSampleModel> rowData)
        {
            string sampleString = "1,1,";

            // The cup is read first because its value, given or generated, also makes the default
            // sample name.
            string cup = GetFieldSpecificData(ResultFieldEnum.Cup, rowData);

            sampleString = sampleString + cup + ",";             // Sample Vial number 

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.SplID, rowData) + ",";         // Specimen ID

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.Type, rowData) + ",";          // Sample Type 

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.Rep, rowData) + ",";           // Number of replicates 

            sampleString = sampleString + "" + ",";                                 // Dilution factor 

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.CupType, rowData) + ",";       // Cup type

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.Comment, rowData) + ",";       // Comment 

            // With no name cell, the name defaults to "SPL @ " plus the vial; vial 121 gives "SPL
            // @ 121".
            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.SampleName, rowData, $"{SampleType.SPL} @ {cup}") + ",";     // Sample Name 

            sampleString = sampleString + "" + ",";                                 // Manual Dilution

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.LIMSID, rowData) + ",";        // Lims Id 

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.BatchId, rowData) + ",";       // Batch Id

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.User1, rowData) + ",";         // User1

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.User2, rowData) + ",";         // User2

            sampleString = sampleString + "" + ",";                                 // User3 

            sampleString = sampleString + GetFieldSpecificData(ResultFieldEnum.Wt, rowData) + ",";       // Weight

            return sampleString;
        }

        /// <summary>
        /// Returns the given vial text unchanged. When it is empty, the current counter value is
        /// returned and the counter is then incremented.
        /// </summary>
        private string GetSampleVialNumber(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                return data;
            }
            return newVial++.ToString();
        }

        /// <summary>
        /// The SampleType name that the text matches ignoring case and surrounding spaces, in the
        /// enum's own spelling, or null when it matches none.
        /// </summary>
        internal static string FindSampleTypeName(string text)
        {
            // Returns the first enum name that matches the trimmed text ignoring case; " spl "
            // gives "SPL". The enum's own spelling is what Enum.Parse later reads.
            return Enum.GetNames(typeof(RSTReader.SampleType)).FirstOrDefault(n => string.Equals(n, text.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Finds the cell for one field, trims it and applies that field's rule, filling a default
        /// when the cell is empty or missing. Invalid values throw with a localized message that is
        /// passed up to the paste caller.
        /// </summary>
        private string GetFieldSpecificData(ResultFieldEnum resultField, List<ImportSampleModel> rowData, string desiredDefaultData = "")
        {
            string fieldData = string.Empty;

            ImportSampleModel model = rowData.FirstOrDefault(a => a.ResultField.ResultFieldEnum == resultField);

            if (model != null)
            {
                fieldData = model.FieldValue.Trim();
            }

            switch (resultField)
            {
                case ResultFieldEnum.Cup:

                    // Any non-empty cup text is passed through without a number check; only empty
                    // cells get a generated vial.
                    return GetSampleVialNumber(fieldData);

                case ResultFieldEnum.SampleName:

                    if (!string.IsNullOrEmpty(fieldData))
                    {
                        // Names are limited to 25 characters, and '=' and '`' are refused.
                        if (fieldData.Length > 25)
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NAME_NOT_MORE_25_CHAR"));
                        }

                        if (fieldData.Contains("=") || fieldData.Contains("`"))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NM_NOT_CONTAIN_CHAR"));
                        }

                        return fieldData;
                    }
                    else
                    {
                        return desiredDefaultData;
                    }

                case ResultFieldEnum.Rep:

                    if (!string.IsNullOrEmpty(fieldData))
                    {
                        int number = 0;
                        bool parsed = int.TryParse(fieldData, out number);
                        // Replicates must parse as an integer from 1 to 10; an empty cell means 1.
                        if (parsed && number >= 1 && number <= 10)
                        {
                            return fieldData;
                        }
                        else
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_NUM_REPS_1TO10"));
                        }

                    }
                    return "1";

                case ResultFieldEnum.CupType:

                    if (!string.IsNullOrEmpty(fieldData))
                    {
                        // The cup type must be the exact name of a CupTypes member; an empty cell
                        // takes the configured sampler cup type.
                        if (Enum.IsDefined(typeof(CupTypes), fieldData.Trim()))
                        {
                            return fieldData.Trim();
                        }
                        else
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " : " + LocalizedStrings.GetLocalizedString("IDS_Cup_Type"));
                        }
                    }

                    return OnlineActiveConfig.ConfigData.SamplerSettings.CupType.ToString();

                case ResultFieldEnum.Type:

                    if (!string.IsNullOrEmpty(fieldData))
                    {
                        // The type is matched to an enum name ignoring case, and the enum's own
                        // spelling is returned. A blank value becomes Sample.
                        string typeName = FindSampleTypeName(fieldData);
                        if (typeName != null)
                        {
                            return typeName;
                        }
                        else
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " : " + LocalizedStrings.GetLocalizedString("IDS_DIL_STATUS_SAMPLE_TYPE"));
                        }
                    }
                    return RSTReader.SampleType.SPL.ToString();

                case ResultFieldEnum.Wt:

                    // Weight is passed through as text and only parsed when the line is read back
                    // with the invariant culture, so a comma decimal would split the column.
                    if (!string.IsNullOrEmpty(fieldData))
                    {
                        return fieldData;
                    }
                    else
                    {
                        return "0";
                    }

                case ResultFieldEnum.SplID:
                case ResultFieldEnum.BatchId:
                case ResultFieldEnum.LIMSID:
                case ResultFieldEnum.User1:
                case ResultFieldEnum.User2:
                case ResultFieldEnum.User3:
                case ResultFieldEnum.Comment:

                    // Plain text fields are returned trimmed, empty if the cell is missing.
                    return fieldData;

                default:

                    if (!string.IsNullOrEmpty(fieldData))
                    {
                        return fieldData;
                    }
                    break;
            }

            return fieldData;
        }
    }
}
