/*
 * Holds the static run-time state that links the state machine to the active sample sequence: the
 * current vial position, the lookup status and the needle depth. CanRunSequence checks the result
 * file, operator, trays, sequence rows and dilution settings before a run starts. Advance then
 * steps ActiveSequence to the next replicate, resolves the vial to an XYZ position through the
 * primary autosampler's tray definitions and raises OnStartRep. AdvanceSampler reads the stored
 * status and position. A separate currentRow field tracks the sample in progress when a pause
 * began, and OnFinish stops analysis and sends a null-row OnStartRep.
 */
namespace TALRARIO.Controller.StateMachine
{
    using System;
    using System.IO;

    using SyviRix;
    using TALRARIO.Model;
    using TALRARIO.Model.Results;
    using TALRARIO.Model.Sequence;
    using TALRARIO.Controller.Results;
    using RSTReader;
    using System.Windows;
    using System.Collections.Generic;
    using FileDbHandler;

    /// <summary>
    /// This is the entity between the controller/state machine and the model.
    /// </summary>
    public static class SequenceHandler
    {
        #region Constructor.

        /// <summary>
        /// Static construction resets the shared state once; Initialize can be called again to
        /// start a fresh run.
        /// </summary>
        static SequenceHandler()
        {
            Initialize();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clears the vial position and needle depth, sets the status to None and reinitializes
        /// ActiveSequence. currentRow is not reset here.
        /// </summary>
        public static void Initialize()
        {
            m_currentVialInfo = null;
            SequenceLookupStatus = SequenceLookupStatus.None;
            SampleNeedleDepth = 0;
            ActiveSequence.Initialize();
        }

        /// <summary>
        /// Check if sequence run condition is Okay.
        /// </summary>
        public static  bool CanRunSequence(ref string errMsg)
        {
            // The checks run in a fixed order and stop at the first failure; each failure appends
            // a localized message to errMsg and returns false.
            if (OnlineResultsHandler.Instance.ResultFileName == "")
            {
                errMsg = errMsg +LocalizedStrings.GetLocalizedString("MSG_RST_FILE_NOT_SELECTED");
                return false;
            }

            // Rejects result file names that contain any character listed by
            // Path.GetInvalidFileNameChars, such as '/'.
            if (OnlineResultsHandler.Instance.ResultFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                errMsg = errMsg + LocalizedStrings.GetLocalizedString("MSG_RST_FILE_INVALID_CHAR");
                return false;
            }

            if (OnlineResultsHandler.Instance.OperatorID == "")
            {
                errMsg = errMsg + LocalizedStrings.GetLocalizedString("MSG_OPRATOR_ID_NOT");
                return false;
            }

            // An existing result file blocks the run, so an earlier result file is not
            // overwritten.
            if (OnlineActiveResult.Instance.IsResultFileExists())
            {
                errMsg = errMsg + LocalizedStrings.GetLocalizedString("MSG_RST_FILE_EXIST_CANNOT_OVRRITE");
                return false;
            }
            MethodPrimary samplerSettings;
            int maxTrayPosition;
            // The tray definitions must load. If they do not, the method returns false without
            // adding a message of its own; errMsg is passed by ref to LoadTrayDefinitions.
            if (ACA3700AutoSampler.InstancePrimary.LoadTrayDefinitions(ref errMsg))
            {
                ACA3700TrayDefinitions trayDefinitions = ACA3700AutoSampler.InstancePrimary.TrayDefinitions;
                for (int i = 0; i < ACA3700AutoSampler.InstancePrimary.TrayDefinitions.TrayLists.Count; i++)
                {
                    if (trayDefinitions.TrayLists[i].TrayName != "WashRack")
                    {
                        break;
                    }
                }
            }
            else
            {
                return false;
            }

            if (ActiveSequence.Sequence == null)
            {
                errMsg = errMsg + LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_TBL");
                return false;
            }

            if (ActiveSequence.Sequence.Rows.Count <= 0)
            {
                errMsg = errMsg + LocalizedStrings.GetLocalizedString("MSG_NO_VIAL_SELCT_SMPL_TBL");
                return false;
            }

            // Collects the rows whose sample type is one of the mass-spectrometry and
            // tune-comparitor types, which need matching quality-control rows.
            List<SequenceRow> selectedMSMSDSamples = ActiveSequence.Sequence.Rows.FindAll(
                p => (p.SampleType == SampleType.MassSpectrometrySample
                      || p.SampleType == SampleType.MassSpectrometryDiluteSample
                      || p.SampleType == SampleType.MassSpectrometryBufferACalibration
                      || p.SampleType == SampleType.MassSpectrometryDiluteBufferACalibration
                      || p.SampleType == SampleType.MassSpectrometryComponentCalibSample
                      || p.SampleType == SampleType.MassSpectrometryDiluteComponentCalibSample
                      || p.SampleType == SampleType.NonExemptedMassSpectrometrySample
                      || p.SampleType == SampleType.NonExemptedMassSpectrometryDiluteSample
                      || p.SampleType == SampleType.TuneComparitor
                      || p.SampleType == SampleType.DsTuneComparitor));

            // With two or more such rows, every enabled method channel needs at least two included
            // QC rows of the same types. For example, two MS samples and a channel with only one
            // included TuneComparitor QC row fails. This message replaces errMsg instead of
            // appending to it.
            if (selectedMSMSDSamples.Count > 1)
            {
                foreach (RSTMethodChannel method in OnlineActiveConfig.ConfigData.MethodChannels)
                {
                    if (method.Enabled)
                    {
                        if (method.MethodQualityControl.QCRows.FindAll(
                            p =>
                            {
                                if ((p.SampleType == SampleType.MassSpectrometrySample && p.Included == true) ||
                                (p.SampleType == SampleType.MassSpectrometryDiluteSample && p.Included == true) ||
                                (p.SampleType == SampleType.MassSpectrometryBufferACalibration && p.Included == true) ||
                                (p.SampleType == SampleType.MassSpectrometryDiluteBufferACalibration && p.Included == true) ||
                                (p.SampleType == SampleType.MassSpectrometryComponentCalibSample && p.Included == true) ||
                                (p.SampleType == SampleType.MassSpectrometryDiluteComponentCalibSample && p.Included == true) ||
                                (p.SampleType == SampleType.NonExemptedMassSpectrometrySample && p.Included == true) ||
                                (p.SampleType == SampleType.NonExemptedMassSpectrometryDiluteSample && p.Included == true) ||
                                (p.SampleType == SampleType.TuneComparitor && p.Included == true) ||
                                (p.SampleType == SampleType.DsTuneComparitor && p.Included == true))
                                {
                                    return true;
                                }
                                return false;

                            }).Count < 2)
                        {
                            errMsg
                                = "'" + method.MethodName + "'"
                                  + LocalizedStrings.GetLocalizedString("MSG_NO_MS_MSD_SMPL_METHOD");
                            return false;
                        }
                    }
                }
            }
            // OnlineCalibrationHandler is initialized only after its active configuration is known
            // to exist.
            if (OnlineCalibrationHandler.Instance.ActiveConfig == null)
            {
                errMsg = errMsg +LocalizedStrings.GetLocalizedString("MSG_ACTIVE_METHOD_NOT_FOUND");
                return false;
            }
            OnlineCalibrationHandler.Instance.Initialize();

            samplerSettings = OnlineActiveConfig.ConfigData.SamplerSettings;
            maxTrayPosition = 0; // No Tray

            // The sampler type sets the highest ordinary tray number a vial position may use.
            // Types not listed keep 0, which allows only tray-0 positions apart from the standard
            // tray.
            switch (samplerSettings.SamplerType)
            {
                case SamplerTypes.ACA3650_10_mL:
                    maxTrayPosition = 1;
                    break;
                case SamplerTypes.ACA3650_22_mL:
                    maxTrayPosition = 2;
                    break;
                case SamplerTypes.ACA3360:
                case SamplerTypes.ACA3150_60:
                    maxTrayPosition = 4;
                    break;
            }

            foreach (SequenceRow sampleRow in ActiveSequence.Sequence.Rows)
            {
                // Vial positions encode tray and vial as tray*100 + vial: 905 is vial 5 on tray 9,
                // and 312 is vial 12 on tray 3.
                int tray = sampleRow.VialPosition / 100;
                int vial = sampleRow.VialPosition % 100;

                // Tray 9 is the standard tray. It allows vials 1 to 10, or up to 12 on an ACA3360
                // set to the four-position standard layout, so 911 fails unless that layout is
                // chosen.
                if (tray == 9)
                {
                    // Standard Tray.
                    int maxStdTrayPos = 10; // For ACA3650-10/22 
                    if ((samplerSettings.SamplerType == SamplerTypes.ACA3360) && (samplerSettings.StandardPosition3360
                                                                                 == TrayStandardPosition.FourPosition))
                    {
                        maxStdTrayPos = 12;
                    }

                    if (vial > maxStdTrayPos)
                    {
                        errMsg
                            = errMsg
                              + LocalizedStrings.GetLocalizedString("MSG_CURR_SMPL_NOT_SUPP_STD")
                              + sampleRow.VialPosition;
                        return false;
                    }
                }
                else if (tray > maxTrayPosition)
                {
                    // A position whose tray is above the sampler's limit fails, with the position
                    // appended to the message; for example, 312 on an ACA3650_22_mL (limit 2) is
                    // rejected.
                    errMsg
                        = errMsg + LocalizedStrings.GetLocalizedString("MSG_CURR_SMPL_NOTSUPP_SMPL")
                          + sampleRow.VialPosition;
                    return false;
                }
            }
            
            // Every CO row must directly follow a SYNC row. The loop starts at index 1, so a CO in
            // the first row passes this check.
            for (int i = 1; i < ActiveSequence.Sequence.Rows.Count; i++)
            {
                if (ActiveSequence.Sequence.Rows[i].SampleType == SampleType.CO
                    && ActiveSequence.Sequence.Rows[i - 1].SampleType != SampleType.SYNC)
                {
                    errMsg = errMsg+ LocalizedStrings.GetLocalizedString("MSG_CO_TYPE_FOLLOW_SYNC_TYPE");
                    return false;
                }
            }

            // Each row's dilution settings are validated last. The first failing row stops the
            // check, and DilutionHelper is given errMsg to fill.
            foreach (SequenceRow sampleRow in ActiveSequence.Sequence.Rows)
            {
                if (!DilutionHelper.ValidateDilutionSequence(sampleRow, ref errMsg))
                {        
                    return false;

                }

            }

            return true;
        }

        #region change for pause option
        /// <summary>
        /// Reports whether the current replicate is the last of the whole sequence. Every row but
        /// the last must be Processed, and the current replicate must equal the current row's
        /// NumReps. For example, with rows A and B processed and current row C with NumReps 3,
        /// replicate 3 gives true and replicate 2 gives false.
        /// </summary>
        public static bool IsLastSampleInSequence()
        {
            //Checking if all the rows status are processed or not
            for (int i = 0; i < ActiveSequence.Sequence.Rows.Count - 1; i++)
            {
                //Check for all sample rows other than last row and if found status as NotProcessed.
                if (ActiveSequence.Sequence.Rows[i].Status
                    != SequenceRow.RowStatus.Processed)
                {
                    return false;
                }
            }

            //In case all the samples are processed. Checking if last row replicate is processed.
            var currentReplicate = ActiveSequence.CurrentReplicate;
            var currentRow = ActiveSequence.CurrentSequenceRow;

            if (currentRow != null && currentReplicate == currentRow.NumReps)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// True when every row is marked Processed; an empty sequence also returns true.
        /// </summary>
        public static bool IsAllSamplesProcessed()
        {
            //Checking if all the rows status are processed or not
            for (int i = 0; i < ActiveSequence.Sequence.Rows.Count; i++)
            {
                if (ActiveSequence.Sequence.Rows[i].Status
                    != SequenceRow.RowStatus.Processed)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Remembers the row being processed when a pause starts. Later calls keep the first row
        /// until IsCurrentSampleFinished clears it.
        /// </summary>
        public static void SetCurrentSampleOnPause()
        {
            if (currentRow == null)
            {
                int RowIndex = ActiveSequence.GetProcessingRowIndex();
                currentRow = ActiveSequence.Sequence.Rows[RowIndex];    // Not Yet Processed..
            }
        }

        public static int GetProcessingRowIndex()
        {
            return (ActiveSequence.GetProcessingRowIndex());
        }

        /// <summary>
        /// Needs currentRow set by SetCurrentSampleOnPause, since it is read without a null check.
        /// When all the row's replicates are done, it sets the status to NoMoreRow and clears
        /// currentRow, which also makes IsPauseTriggered false.
        /// </summary>
        public static bool IsCurrentSampleFinished()
        {
            if (currentRow.NumReps == ActiveSequence.CurrentReplicate)
            {
                SequenceLookupStatus = SequenceLookupStatus.NoMoreRow;
                currentRow = null;
                return true;
            }

            return false;
        }
        #endregion
        /// <summary>
        /// Gets the next vial.
        /// </summary>
        /// <param name="lookupStatus"></param>
        /// <returns></returns>
        private static XYZPosition GetNextVial(out SequenceLookupStatus lookupStatus)
        {
            // Stores the row count on the controller before stepping. A failed
            // ActiveSequence.Advance means the sequence is used up, which gives NoMoreRow and no
            // position.
            ACA3700StateMachineController.rowCount = ActiveSequence.Sequence.Rows.Count;
            lookupStatus = SequenceLookupStatus.None;
            XYZPosition result = null;

            if (!ActiveSequence.Advance())
            {
                lookupStatus = SequenceLookupStatus.NoMoreRow;
                return null;
            }

            // With no current row the position stays 0. It is looked up like any other position
            // and, if found, takes the wash needle depth.
            int vialpos = 0;

            if (ActiveSequence.CurrentSequenceRow != null)
            {
                vialpos = ActiveSequence.CurrentSequenceRow.VialPosition;
            }

            MethodPrimary samplerSettings = OnlineActiveConfig.ConfigData.SamplerSettings;
            // An ACA3360 set to the four-position standard tray takes standard vials up to 12 in
            // CanRunSequence, so its vials are looked up in the 12-position standard rack; the tray
            // lookup knows only position12 as that rack.
            TrayStandardPosition standardTrayPosition = (samplerSettings.SamplerType == SamplerTypes.ACA3360
                && samplerSettings.StandardPosition3360 == TrayStandardPosition.FourPosition)
                ? TrayStandardPosition.position12 : TrayStandardPosition.ThreePosition;

            result = ACA3700AutoSampler.InstancePrimary.TrayDefinitions.GetPosition(samplerSettings.SamplerType,
                samplerSettings.TraySamplerOption, standardTrayPosition, vialpos);

            // An unknown position is logged and reported as VialPositionNoFoundInVialMap, which
            // AdvanceSampler answers with a rinse.
            if (result == null)
            {
                lookupStatus = SequenceLookupStatus.VialPositionNoFoundInVialMap;
                DebugLog.Add("Vial " + vialpos + " position not found in Vial Map.");
                return null;
            }

            lookupStatus = SequenceLookupStatus.VialFound;

            // Needle depth follows the position: 0 and 900 use the tray's wash depth, other 9xx
            // standard positions use a fixed 150, and sample positions use the depth configured
            // for the row's cup type.
            if (vialpos == 0 || vialpos == 900)
            {
                // In case of Wash, NeedleDepth of Tray is used instead of Cup

                SampleNeedleDepth = ACA3700AutoSampler.InstancePrimary.TrayDefinitions.WashNeedleDepth;
            }
            else if ((vialpos / 100) == 9)
            {
                //For Standards 150 needle depth used.
                SampleNeedleDepth = 150;
            }
            else
            {
                SampleNeedleDepth = OnlineActiveConfig.Instance.GetNeedleDepth(ActiveSequence.CurrentSequenceRow.CupType);
            }

            return result;
        } //GetNextVial.

        #endregion
        /// <summary>
        /// Advances the vial.
        /// </summary>
        public static bool Advance()
        {
            // Status and position are both stored for AdvanceSampler, even when no vial is found.
            SequenceLookupStatus status;
            CurrentVialInfo = GetNextVial(out status);
            SequenceLookupStatus = status;

            // The replicate is read after GetNextVial has stepped the sequence, so OnStartRep
            // receives the replicate about to run.
            int curReplicate = ActiveSequence.CurrentReplicate;
            if (ActiveSequence.CurrentSequenceRow != null)
            {
                int curVialPos = ActiveSequence.CurrentSequenceRow.VialPosition;
                int curNumReps = ActiveSequence.CurrentSequenceRow.NumReps;
            }

            // OnStartRep fires only for a resolved vial, and the return value tells the caller
            // whether a position is available.
            if (CurrentVialInfo != null)
            {
                if (OnStartRep != null)
                {
                    OnStartRep(null, ActiveSequence.CurrentSequenceRow, curReplicate);
                }
            }

            return CurrentVialInfo != null;
        }

        #region Functions

        /// <summary>
        /// Stops signal analysis, moves the result file, and signals listeners with a null row and
        /// replicate 0 to mark the end of the run.
        /// </summary>
        public static  void OnFinish()
        {
            SignalDataAnalyzer.StopAnalysis();
            OnlineActiveResult.Instance.MoveRSTFile();
            if (OnStartRep != null)
            {
                OnStartRep(null, null, 0); // Send NULL Row.
            }
        }

        #region Events
        /// <summary>
        /// Raised with the current row and replicate when each resolved replicate starts, and with
        /// a null row from OnFinish.
        /// </summary>
        public static event _OnStartRep OnStartRep;
        #endregion

        public static XYZPosition CurrentVialInfo
        {
            get { return m_currentVialInfo; }
            set { m_currentVialInfo = value; }
        }

        public static SequenceLookupStatus SequenceLookupStatus
        {
            get { return m_sequenceLookupStatus; }
            set { m_sequenceLookupStatus = value; }
        }

        public static int SampleNeedleDepth
        {
            get { return m_sampleNeedleDepth; }
            set { m_sampleNeedleDepth = value; }
        }

        /// <summary>
        /// True while a row remembered by SetCurrentSampleOnPause has not yet been cleared by
        /// IsCurrentSampleFinished.
        /// </summary>
        public static bool IsPauseTriggered
        {
            get { return (currentRow) != null ? true : false; }
        }
        #endregion

        /// <summary>
        /// Check if any sampleRow is still pending
        /// </summary>
        /// <returns></returns>
        public static bool IsAnyReplicatePending()
        {
            // A negative row index means no row has started, so nothing is pending. Before the
            // last row more work always remains. On the last row it depends on the replicate
            // count: replicate 2 of NumReps 3 is pending, and 3 of 3 is not.
            if (ActiveSequence.CurrentRowIndex < 0)
            {
                return false;
            }
            else if (ActiveSequence.CurrentRowIndex < ActiveSequence.Sequence.Rows.Count - 1)
            {
                return true;
            }
            else
            {
                if (ActiveSequence.CurrentReplicate < ActiveSequence.Sequence.Rows[ActiveSequence.CurrentRowIndex].NumReps)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        #region private Varibales  
        /// <summary>
        /// Position of the vial resolved by the last Advance, or null when none was found.
        /// </summary>
        private static XYZPosition m_currentVialInfo;

        private static SequenceLookupStatus m_sequenceLookupStatus;

        /// <summary>
        /// Needle depth chosen by GetNextVial for the current vial.
        /// </summary>
        private static int m_sampleNeedleDepth;

        /// <summary>
        /// Row captured at pause time; null means no pause is being tracked.
        /// </summary>
        private static SequenceRow currentRow;
        #endregion

        public static void UpdateLastSampleAsProcessed()
        {
            // Marks the row at CurrentRowIndex as Processed. The index must be valid, so this
            // applies only once a row has started.
            ActiveSequence.Sequence.Rows[ActiveSequence.CurrentRowIndex].Status = SequenceRow.RowStatus.Processed;
        }
    }
}
