/*
 * Builds, checks and tracks automatic-dilution jobs taken from sequence rows.
 * DilutionHelper.PopulateDilutionSequence parses a row's DilFactor as a stock cup location and its
 * ManualDilution as the dilution factor. It picks cup sizes and needle depth from the sampler
 * configuration and constructs a DilutionSequenceRow, whose CanPerformDilution fills in validity,
 * the error list, feasibility and accuracy ratings. Every row reads one static dilutor
 * configuration, so UpdateDilutorConfig changes the limits for all rows at their next validation.
 * DilutionSequenceHandler keeps an ordered list of rows behind a lock, adds rows while skipping
 * duplicates, trims or rebuilds the list depending on run state, and hands out the next row to
 * run.
 */
using TALRARIO.Controller.StateMachine;
using TALRARIO.Model.Sequence;
using SyviRix;
using FileDbHandler;
using NorleZa;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALRARIO.Model
{
    /// <summary>
    /// Holds one dilution job: cup sizes and locations, dilution factor and needle depth, plus the
    /// results of the last CanPerformDilution call and the run state that the handler inspects.
    /// </summary>
    public class DilutionSequenceRow
    {
        #region Public Types
        /// <summary>
        /// Dilution Possibility
        /// </summary>
        public enum DilutionPossibility
        {
            /// <summary>
            /// Set by IsDilutionPossible: IMPOSSIBLE when the stock volume is below the volume to
            /// transfer, RISKY when too little would be left in a small-headroom cup, otherwise
            /// POSSIBLE.
            /// </summary>
            POSSIBLE,
            RISKY,
            IMPOSSIBLE
        }

        /// <summary>
        /// Rated by UpdateSequenceAccuracy from the sample target volume divided by the sample
        /// syringe size, compared against the config's ascending thresholds; it stays WORST until
        /// that method first runs with valid volumes.
        /// </summary>
        public enum SampleTransferAccuracy
        {
            BEST,
            GOOD,
            BAD,
            WORST
        }

        /// <summary>
        /// Rated by UpdateSequenceAccuracy from the dilution target volume as a percentage of the
        /// diluent syringe size, using fixed cut-offs of 30, 5 and 1 percent.
        /// </summary>
        public enum SyringeStrokeAccuracy
        {
            BEST,
            GOOD,
            BAD,
            WORST
        }

        /// <summary>
        /// Sequence Run State
        /// </summary>
        public enum SequenceRunState
        {
            /// <summary>
            /// DilutionSequenceHandler treats InProgress and NotStarted rows as runnable, keeps
            /// InProgress and Succeeded rows as the boundary when trimming, and counts only
            /// NotStarted as pending.
            /// </summary>
            Unknown,
            NotStarted,
            InProgress,
            Failed,
            Succeeded,
            Cancelled,
            Pending
        }
        #endregion

        #region Public Fields
        /// <summary>
        /// The 30 ml default applies only until a constructor runs; both constructors assign every
        /// cup field.
        /// </summary>
        private RSTMethodAutoDilutor.CupSize m_dilutionCupSize = RSTMethodAutoDilutor.CupSize.Cup30ml;
        public RSTMethodAutoDilutor.CupSize DilutionCupSize => m_dilutionCupSize;

        private int m_dilutionCupLocation;
        public int DilutionCupLocation => m_dilutionCupLocation;

        private RSTMethodAutoDilutor.CupSize m_stockCupSize = RSTMethodAutoDilutor.CupSize.Cup30ml;
        public RSTMethodAutoDilutor.CupSize StockCupSize => m_stockCupSize;

        private int m_stockCupLocation;
        public int StockCupLocation => m_stockCupLocation;

        /// <summary>
        /// This initializer reads the static config, which is set before any instance exists, but
        /// both constructors overwrite the factor afterwards.
        /// </summary>
        private double m_dilutionFactor = m_dilutorConfig.DefaultDilFactor;
        public double DilutionFactor => m_dilutionFactor;

        /// <summary>
        /// The state of the current sequence.
        /// </summary>
        private SequenceRunState m_state = SequenceRunState.NotStarted;
        public SequenceRunState State { get => m_state; set => m_state = value; }

        /// <summary>
        /// The error message, if any.
        /// </summary>
        private string m_errorMessage = string.Empty;
        public string ErrorMessage { get => m_errorMessage; set => m_errorMessage = value; }

        /// <summary>
        /// The default depth of 140 is replaced by the value passed to, or copied by, either
        /// constructor.
        /// </summary>
        private int m_needleDepth = 140;
        public int NeedleDepth => m_needleDepth;

        /// <summary>
        /// Shared by every row; volumes, syringe sizes, factor limits and tolerances are read from
        /// here at validation time, so replacing it affects all existing rows at their next
        /// CanPerformDilution call.
        /// </summary>
        private static RSTMethodAutoDilutor m_dilutorConfig = new RSTMethodAutoDilutor();
        private SyringeStrokeAccuracy m_syringeStrokeAccuracy = SyringeStrokeAccuracy.WORST;
        public SyringeStrokeAccuracy SyringeAccuracy { get => m_syringeStrokeAccuracy; set => m_syringeStrokeAccuracy = value; }

        private SampleTransferAccuracy m_sampleTransferAccuracy = SampleTransferAccuracy.WORST;
        public SampleTransferAccuracy SampleAccuracy { get => m_sampleTransferAccuracy; set => m_sampleTransferAccuracy = value; }

        /// <summary>
        /// Written only by CanPerformDilution and IsDilutionPossible; it stays false from
        /// construction until validation runs.
        /// </summary>
        private bool m_bValidSequence;
        private List<string> m_validationErrors = new List<string>();
        private bool m_allowRiskyDilution = true;
        /// <summary>
        /// Starts as IMPOSSIBLE and is only updated when IsDilutionPossible runs.
        /// </summary>
        private DilutionPossibility m_dilutionPossible = DilutionPossibility.IMPOSSIBLE;

        /// <summary>
        /// Assigned by DilutionSequenceHandler.UpdateDilutionTable as a 1-based position across the
        /// whole list.
        /// </summary>
        private uint m_serialNumber;
        public uint SerialNumber { get => m_serialNumber; set => m_serialNumber = value; }

        private uint m_percentageOfCompletion;
        public uint PercentageOfCompletion { get => m_percentageOfCompletion; set => m_percentageOfCompletion = value; }

        private string m_syringeError = string.Empty;
        public string SyringeError { get => m_syringeError; set => m_syringeError = value; }

        private SequenceRow m_sequenceRow;
        public SequenceRow ParentSequenceRow { get => m_sequenceRow; set => m_sequenceRow = value; }
        #endregion

        #region Constructor
        public DilutionSequenceRow(RSTMethodAutoDilutor.CupSize dilutionCupSize,
                            int dilutionCupLocation,
                            RSTMethodAutoDilutor.CupSize stockCupSize,
                            int stockCupLocation,
                            double dilutionFactor,
                            int needleDepth,
                            SequenceRow seqRow)
        {
            m_dilutionCupSize = dilutionCupSize;
            m_dilutionCupLocation = dilutionCupLocation;
            m_stockCupSize = stockCupSize;
            m_stockCupLocation = stockCupLocation;
            m_dilutionFactor = dilutionFactor;
            m_needleDepth = needleDepth;
            // Stores a new SequenceRow built from the argument rather than the argument itself.
            ParentSequenceRow = new SequenceRow(seqRow);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copyFrom"></param>
        public DilutionSequenceRow(DilutionSequenceRow copyFrom)
        {
            // Copies cups, factor, depth and run state only; accuracy, validation results, serial
            // number, progress and the risky-dilution flag start at their defaults until
            // CanPerformDilution is called on the copy.
            m_dilutionCupSize = copyFrom.m_dilutionCupSize;
            m_dilutionCupLocation = copyFrom.m_dilutionCupLocation;
            m_stockCupSize = copyFrom.m_stockCupSize;
            m_stockCupLocation = copyFrom.m_stockCupLocation;
            m_dilutionFactor = copyFrom.m_dilutionFactor;
            m_needleDepth = copyFrom.m_needleDepth;
            m_state = copyFrom.m_state;
            ParentSequenceRow = new SequenceRow(copyFrom.ParentSequenceRow);
        }

        #endregion

        /// <summary>
        /// Replaces the static configuration for every DilutionSequenceRow; stored results such as
        /// ValidSequence are only refreshed when CanPerformDilution is called again.
        /// </summary>
        public static void UpdateDilutorConfig(RSTMethodAutoDilutor config)
        {
            m_dilutorConfig = config;
        }

        #region Quality of Dilution
        /// <summary>
        /// Gets sample nozzle target volume.
        /// </summary>
        /// <returns></returns>
        double GetSampleTargetVolume()
        {
            // Sample volume is the cup's diluent volume divided by the factor, e.g. a volume of
            // 10000 with factor 10 gives 1000; a factor of zero or less returns -1 so the caller
            // can detect it.
            int diluentVolume = m_dilutorConfig.DilutionVolume(DilutionCupSize);
            if (DilutionFactor > 0.0)
            {
                return (diluentVolume / DilutionFactor);
            }
            return -1.0;
        }

        /// <summary>
        /// Gets dilution nozzle target volume.
        /// </summary>
        /// <returns></returns>
        double GetDilutionTargetVolume()
        {
            // Returns the remainder after the sample share, e.g. volume 10000 with factor 10 gives
            // 10000 - 1000 = 9000; a non-positive factor returns -1.
            int diluentVolume = m_dilutorConfig.DilutionVolume(DilutionCupSize);
            if (DilutionFactor > 0.0)
            {
                double sampleVolume = (diluentVolume / DilutionFactor);
                return (diluentVolume - sampleVolume);
            }
            return -1;
        }

        /// <summary>
        /// Converts both target volumes into fractions of a syringe and percentages, then rates
        /// sample transfer and syringe stroke accuracy and sets the matching SyringeError text.
        /// </summary>
        void UpdateSequenceAccuracy()
        {
            double diluentSyringePercent = ((GetSampleTargetVolume() / (int)m_dilutorConfig.SampleSyringe) * 100.0);
            double sampleSyringePercent = ((GetDilutionTargetVolume() / (int)m_dilutorConfig.DiluentSyringe) * 100.0);
            double diluentSyringeUnits = (GetSampleTargetVolume() / (int)m_dilutorConfig.SampleSyringe);
            double sampleSyringeUnits = (GetDilutionTargetVolume() / (int)m_dilutorConfig.DiluentSyringe);

            // A -1 target volume from a non-positive factor makes these negative; returning here
            // leaves the accuracy ratings and SyringeError as they were from the previous call or
            // construction.
            if(sampleSyringePercent < 0 || sampleSyringeUnits < 0 || diluentSyringePercent < 0 || diluentSyringeUnits < 0)
            {
                return;
            }

            // Thresholds are checked in ascending order with strict less-than, so a value equal to
            // SampleBestAccuracy falls to GOOD.
            if (diluentSyringeUnits < m_dilutorConfig.SampleBestAccuracy)
            {
                SampleAccuracy = SampleTransferAccuracy.BEST;
            }
            else if (diluentSyringeUnits < m_dilutorConfig.SampleBetterAccuracy)
            {
                SampleAccuracy = SampleTransferAccuracy.GOOD;
            }
            else if (diluentSyringeUnits < m_dilutorConfig.SampleWorseAccuracy)
            {
                SampleAccuracy = SampleTransferAccuracy.BAD;
            }
            else
            {
                SampleAccuracy = SampleTransferAccuracy.WORST;
            }

            // Uses the dilution target volume over the diluent syringe size, e.g. 9000 over a size
            // of 10000 is 90 percent, giving BEST and "1.0 %"; exactly 30 percent is GOOD and
            // exactly 1 percent is WORST.
            if (sampleSyringePercent > 30.0)
            {
                SyringeError = "1.0 %";
                SyringeAccuracy = SyringeStrokeAccuracy.BEST;
            }
            else if (sampleSyringePercent <= 30.0 && sampleSyringePercent > 5.0)
            {
                SyringeError = "1.2 %";
                SyringeAccuracy = SyringeStrokeAccuracy.GOOD;
            }
            else if (sampleSyringePercent <= 5.0 && sampleSyringePercent > 1.0)
            {
                SyringeError = "3.0 %";
                SyringeAccuracy = SyringeStrokeAccuracy.BAD;
            }
            else
            {
                SyringeError = "> 3.0 %";
                SyringeAccuracy = SyringeStrokeAccuracy.WORST;
            }
        }
        #endregion
        /// <summary>
        /// Whether the sequence should be performed, given current validation and the
        /// AllowRiskyDilution flag.
        /// </summary>
        public bool ValidSequence => m_bValidSequence;
        public List<string> ValidationErrors => m_validationErrors;
        public DilutionPossibility DilutionPossible => m_dilutionPossible;
        public bool AllowRiskyDilution { get => m_allowRiskyDilution; set => m_allowRiskyDilution = value; }

        /// <summary>
        /// Checks whether the current dilution is allowed.
        /// </summary>
        public bool CanPerformDilution()
        {
            // Validity is reset to true and errors cleared on every call, so results reflect only
            // the current config and field values.
            m_bValidSequence = true;
            m_validationErrors.Clear();
            // The factor range check is skipped only when the factor and stock cup location are
            // both zero and the parent sample type is a standard; any other combination must fall
            // within DilFactorMin to DilFactorMax inclusive.
            if ((DilutionFactor != 0) || (StockCupLocation != 0) || (!DilutionHelper.IsStdSampleType(ParentSequenceRow.SampleType)))
            {
                if (DilutionFactor < m_dilutorConfig.DilFactorMin || DilutionFactor > m_dilutorConfig.DilFactorMax)
                {
                    m_validationErrors.Add(LocalizedStrings.GetLocalizedString("IDS_DIL_HLPR_DIL_FACTOR_OUT_OF_RANGE") + " " + m_dilutorConfig.DilFactorMin.ToString("F1") + " - " + m_dilutorConfig.DilFactorMax.ToString("F1"));
                    m_bValidSequence = false;
                }
            }

            // Runs after the range check so it can only clear validity further and appends its
            // messages after any range error.
            IsDilutionPossible();

            // Runs even when the sequence is invalid, so accuracy ratings are refreshed whenever
            // the factor is positive.
            UpdateSequenceAccuracy();

            // ValidSequence, ValidationErrors and DilutionPossible hold the same results after
            // this returns.
            return m_bValidSequence;
        }

        DilutionPossibility IsDilutionPossible()
        {
            bool isSmallDil = false;
            // Compares the configured stock volume for the stock cup against the volume to
            // transfer, e.g. a diluent volume of 10000 and factor 4 gives 2500 to transfer.
            int diluentVolume = m_dilutorConfig.DilutionVolume(m_dilutionCupSize);
            int sampleVolume = m_dilutorConfig.StockVolume(m_stockCupSize);
            double toTransferVolume = 0;
            if (DilutionFactor > 0)
            {
                toTransferVolume = diluentVolume / DilutionFactor;
            }
            // Marks small headroom when the cup size value minus the configured stock volume is
            // below the low-sample tolerance; only then can the dilution be rated RISKY.
            if (((int)StockCupSize - sampleVolume) < m_dilutorConfig.DefaultLowSampleTolerance)
            {
                isSmallDil = true;
            }
            else
            {
                isSmallDil = false;
            }
            // Example: stock volume 2000 against 2500 to transfer is IMPOSSIBLE; both volumes are
            // formatted into the localized message.
            if (sampleVolume < toTransferVolume)
            {
                m_dilutionPossible = DilutionPossibility.IMPOSSIBLE;
                m_validationErrors.Add(string.Format(LocalizedStrings.GetLocalizedString("IDS_DIL_HLPR_IMPOSSIBLE_DIL"), sampleVolume.ToString("F1"), toTransferVolume.ToString("F1")));
            }
            else if (((sampleVolume - toTransferVolume) < m_dilutorConfig.DefaultLowSampleTolerance) & (isSmallDil))
            {
                m_validationErrors.Add(string.Format(LocalizedStrings.GetLocalizedString("IDS_DIL_HLPR_CHALLENGING_DIL"), sampleVolume.ToString("F1"), toTransferVolume.ToString("F1")));
                m_dilutionPossible = DilutionPossibility.RISKY;
            }
            else
            {
                m_dilutionPossible = DilutionPossibility.POSSIBLE;
            }
            // Only lowers validity: IMPOSSIBLE always invalidates, RISKY invalidates only when
            // AllowRiskyDilution is false, and POSSIBLE leaves the flag as it was.
            if (m_dilutionPossible == DilutionPossibility.IMPOSSIBLE)
            {
                m_bValidSequence = false;
            }
            else if (m_dilutionPossible == DilutionPossibility.RISKY)
            {
                if (!m_allowRiskyDilution)
                {
                    m_bValidSequence = false;
                }
            }
            return m_dilutionPossible;
        }

        public override string ToString()
        {
            // Renders every field on one line with validation errors comma-joined and a trailing
            // newline; the handler writes these strings to the debug log.
            return String.Format("dilutionCupSize:{0} " +
                                 "dilutionCupLocation:{1} " +
                                 "stockCupSize:{2} " +
                                 "stockCupLocation:{3} " +
                                 "dilutionFactor: {4} state:{5} " +
                                 "errorMessage:{6} " +
                                 "bValidSequence:{7} " +
                                 "needleDepth:{8} " +
                                 "syringeStrokeAccuracy:{9} " +
                                 "sampleTransferAccuracy:{10} " +
                                 "validationErrors:{11} " +
                                 "allowRiskyDilution:{12} " +
                                 "dilutionPossible:{13}\n",
                                   m_dilutionCupSize,
                                   m_dilutionCupLocation,
                                   m_stockCupSize,
                                   m_stockCupLocation,
                                   m_dilutionFactor,
                                   m_state,
                                   m_errorMessage,
                                   m_bValidSequence,
                                   m_needleDepth,
                                   m_syringeStrokeAccuracy,
                                   m_sampleTransferAccuracy,
                                   string.Join(",", m_validationErrors),
                                   m_allowRiskyDilution,
                                   m_dilutionPossible);
        }
    }

    /// <summary>
    /// Static helpers that turn sequence rows into dilution jobs, check them, and check a dilutor
    /// configuration's volume ranges.
    /// </summary>
    static class DilutionHelper
    {
        static bool IsStockCupLocation(int location)
        {
            // Locations 901 to 912 inclusive count as stock cup positions;
            // PopulateDilutionSequence forces a 30 ml stock cup for them.
            if (location >= 901 && location <= 912)
            {
                return true;
            }
            return false;
        }

        public static bool IsStdSampleType(SampleType sampleType)
        {
            // CanPerformDilution uses this set to decide whether a zero factor and zero stock
            // location may skip the factor range check.
            if (sampleType == SampleType.STD1 ||
                sampleType == SampleType.STD2 ||
                sampleType == SampleType.STD3 ||
                sampleType == SampleType.STD4 ||
                sampleType == SampleType.STD5 ||
                sampleType == SampleType.STD6 ||
                sampleType == SampleType.STD7 ||
                sampleType == SampleType.STD8 ||
                sampleType == SampleType.STD1RE ||
                sampleType == SampleType.STD3RE ||
                sampleType == SampleType.STD3D ||
                sampleType == SampleType.STD4D)
            {
                return true;
            }
            return false;
        }

        public static bool IsSplSampleType(SampleType sampleType)
        {
            if (sampleType == SampleType.SPL)
            {
                return true;
            }
            return false;
        }

        public static DilutionSequenceRow PopulateDilutionSequence(Sequence.SequenceRow sequence, ref string errorMessage)
        {
            DilutionSequenceRow dilutionSequenceRow = null;
            // An empty DilFactor means the row has no dilution: null is returned without setting
            // errorMessage, which callers treat as nothing to do rather than a failure.
            if (string.IsNullOrEmpty(sequence.DilFactor))
            {
                return dilutionSequenceRow;
            }
            int dilStockCuploc = 0;
            RSTMethodAutoDilutor.CupSize dilCupSize = RSTMethodAutoDilutor.CupSize.Cup30ml;
            RSTMethodAutoDilutor.CupSize stockCupSize = RSTMethodAutoDilutor.CupSize.Cup30ml;
            // Starting needle depth; it is replaced only when a cup type configuration is found
            // below.
            int needleDepth = OnlineActiveConfig.ConfigData.SamplerSettings.STOCKNeedleDepth;
            double dilFactor = 0.0;
            int dilVialpos = sequence.VialPosition;
            // DilFactor holds the stock cup location, not the factor; non-numeric text yields null
            // plus a localized error.
            if (!int.TryParse(sequence.DilFactor, out dilStockCuploc))
            {
                errorMessage = LocalizedStrings.GetLocalizedString("IDS_DIL_HLPR_INVALID_STOCK_CUP_LOC");
                return dilutionSequenceRow;
            }
            // The dilution factor is read from ManualDilution; a parse failure also yields null
            // plus a localized error.
            if (!double.TryParse(sequence.ManualDilution, out dilFactor))
            {
                errorMessage = LocalizedStrings.GetLocalizedString("IDS_DIL_HLPR_INVALID_DIL_FAC");
                return dilutionSequenceRow;
            }
            CupTypesnDepthsConfig cupTypesnDepthConfig = null;

            DebugLog.Add(string.Format("PopulateDilutionSequence: Cup type is {0}", sequence.CupType));
            // The ST_DIL_CUP_TYP01 cup type never reads a configuration entry, so it keeps the
            // default depth and 30 ml cups; other types are looked up by enum value as a list
            // index.
            if (sequence.CupType != CupTypes.ST_DIL_CUP_TYP01)
            {
                DebugLog.Add("PopulateDilutionSequence: Cup is not stock.");
                // The count check keeps an out-of-range cup type from indexing past the list; in
                // that case the defaults remain.
                if (OnlineActiveConfig.ConfigData.SamplerSettings.CupTypesnDepthsConfigs.Count() > (int)sequence.CupType)
                {
                    DebugLog.Add("PopulateDilutionSequence: Get Cup Config success.");
                    cupTypesnDepthConfig = OnlineActiveConfig.ConfigData.SamplerSettings.CupTypesnDepthsConfigs[(int)sequence.CupType];
                }
            }

            if (cupTypesnDepthConfig != null)
            {
                needleDepth = cupTypesnDepthConfig.NeedleDepth;
                DebugLog.Add(string.Format("PopulateDilutionSequence: needleDepth:{0}", needleDepth));
                // Both cups take the configured size; a cup depth not matched by any case leaves
                // both at 30 ml while still using the configured needle depth.
                switch (cupTypesnDepthConfig.CupTypesnDepth)
                {
                    case CupTypesnDepths.DILUENT_CUPS_12ML:
                        stockCupSize = RSTMethodAutoDilutor.CupSize.Cup12ml;
                        dilCupSize = RSTMethodAutoDilutor.CupSize.Cup12ml;
                        break;
                    case CupTypesnDepths.DILUENT_CUPS_2ML:
                        stockCupSize = RSTMethodAutoDilutor.CupSize.Cup2ml;
                        dilCupSize = RSTMethodAutoDilutor.CupSize.Cup2ml;
                        break;
                    case CupTypesnDepths.DILUENT_CUPS_4ML:
                        stockCupSize = RSTMethodAutoDilutor.CupSize.Cup4ml;
                        dilCupSize = RSTMethodAutoDilutor.CupSize.Cup4ml;
                        break;
                    case CupTypesnDepths.DILUENT_CUPS_8ML:
                        stockCupSize = RSTMethodAutoDilutor.CupSize.Cup8ml;
                        dilCupSize = RSTMethodAutoDilutor.CupSize.Cup8ml;
                        break;
                    default:
                        break;
                }
            }
            // Applied after the switch so a stock cup position always overrides the configured
            // stock size, while the dilution cup size is kept.
            if (DilutionHelper.IsStockCupLocation(dilStockCuploc))
            {
                stockCupSize = RSTMethodAutoDilutor.CupSize.Cup30ml;
            }
            DebugLog.Add(string.Format("PopulateDilutionSequence: needleDepth:{0}", needleDepth));
            DebugLog.Add(string.Format("PopulateDilutionSequence: stockCupSize:{0}", stockCupSize));
            DebugLog.Add(string.Format("PopulateDilutionSequence: dilCupSize:{0}", dilCupSize));
            dilutionSequenceRow = new DilutionSequenceRow(dilCupSize, dilVialpos, stockCupSize, dilStockCuploc, dilFactor, needleDepth, sequence);
            if (dilutionSequenceRow != null)
            {
                // Validation runs here so the returned row already carries its errors and
                // validity, even if it is invalid; errorMessage is not filled from those errors.
                dilutionSequenceRow.CanPerformDilution();
            }
            return dilutionSequenceRow;
        }

        public static bool ValidateDilutionSequence(Sequence.SequenceRow sequence, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(sequence.DilFactor))
            {
                return true;
            }
            // A null result here means a parse failure, so errorMessage already holds the reason
            // when false is returned below.
            DilutionSequenceRow dilutionSeqRow = PopulateDilutionSequence(sequence, ref errorMessage);
            if (dilutionSeqRow != null)
            {
                // Recomputes the results PopulateDilutionSequence already produced; the outcome is
                // the same since the error list is cleared first.
                dilutionSeqRow.CanPerformDilution();
                if (dilutionSeqRow.ValidSequence)
                {
                    errorMessage = "";
                    return true;
                }
                else
                {
                    // Every validation message for the row is joined with newlines into one error
                    // text.
                    errorMessage = string.Join("\n", (dilutionSeqRow.ValidationErrors));
                    return false;
                }
            }
            return false;
        }

        public static bool IsValidDilutorConfig(RSTMethodAutoDilutor config, ref string errorMessage)
        {
            // The same percentage bounds apply to all five cup sizes; dilution and stock volumes
            // each have their own pair.
            double minDil = config.DilutionVolumeMinPercent;
            double maxDil = config.DilutionVolumeMaxPercent;

            double minStock = config.StockVolumeMinPercent;
            double maxStock = config.StockVolumeMaxPercent;

            //--check dilution volume
            errorMessage = LocalizedStrings.GetLocalizedString("IDS_DILUTOR_DIL_VOL_ERROR");
            // errorMessage is set to the localized template before the checks because IsValidRange
            // formats it in place on failure; checks stop at the first cup size out of range,
            // largest cup first.
            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup30ml, minDil, maxDil, config.DilVolume30ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup12ml, minDil, maxDil, config.DilVolume12ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup8ml, minDil, maxDil, config.DilVolume8ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup4ml, minDil, maxDil, config.DilVolume4ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup2ml, minDil, maxDil, config.DilVolume2ml))
            {
                return false;
            }

            //----check---stock volume
            errorMessage = LocalizedStrings.GetLocalizedString("IDS_DILUTOR_STOCK_VOL_ERROR");
            // The template switches to the stock-volume message before the stock checks, so a
            // failure reports the right volume kind.
            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup30ml, minStock, maxStock, config.STOKVolume30ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup12ml, minStock, maxStock, config.STOKVolume12ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup8ml, minStock, maxStock, config.STOKVolume8ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup4ml, minStock, maxStock, config.STOKVolume4ml))
            {
                return false;
            }

            if (!IsValidRange(ref errorMessage, RSTMethodAutoDilutor.CupSize.Cup2ml, minStock, maxStock, config.STOKVolume2ml))
            {
                return false;
            }

            // Cleared on success so callers do not see the leftover template.
            errorMessage = string.Empty;
            return true;
        }

        private static bool IsValidRange(ref string msg, RSTMethodAutoDilutor.CupSize cupSize, double minPercent, double maxPercent, int sVolume)
        {
            // Bounds are the cup size value times each percent as given, e.g. 30000 with 0.5 and
            // 0.9 gives 15000 to 27000; the bounds are inclusive.
            double min = ((int)cupSize) * minPercent;
            double max = ((int)cupSize) * maxPercent;
            int volume = Convert.ToInt32(sVolume);
            if (((volume) >= (min)) && ((volume) <= (max)))
            {
                return true;
            }
            // Fills the template with the cup size value divided by 1000 (integer division) and
            // the computed bounds; msg is left as the raw template when the range passes.
            msg = string.Format(msg, ((int)cupSize) / 1000, min, max);
            return false;
        }
    }

    /// <summary>
    /// Owns the ordered list of dilution jobs for the active sequence, guards list changes with one
    /// lock, and decides per run state whether to trim, extend or rebuild the list.
    /// </summary>
    class DilutionSequenceHandler
    {
        /// <summary>
        /// List order is execution order: GetNextSequence scans from the front and the trimming
        /// code walks from the back.
        /// </summary>
        private List<DilutionSequenceRow> m_dilutionSequence = new List<DilutionSequenceRow>();
        public List<DilutionSequenceRow> DilutionSequence => m_dilutionSequence;

        private readonly object m_lockDilutionSequence = new object();
        /// <summary>
        /// Holds the last parse error from AddRowToDilutionSequence or the joined errors from
        /// ValidateDilutionSequence.
        /// </summary>
        private string m_errorMessage = string.Empty;
        public string ErrorMessage => m_errorMessage;

        internal void Cleanup()
        {
            DilutionSequence.Clear();
        }

        /// <summary>
        /// Adds every sequence row that has a DilFactor, stopping with false at the first parse
        /// failure; rows added before that failure stay in the list and are not renumbered.
        /// </summary>
        bool UpdateDilutionTable(Sequence.Sequence sequence)
        {
            uint invalidSampleIdCount;
            if (sequence != null && sequence.Rows.Count != 0)
            {
                foreach(var row in sequence.Rows)
                {
                    if (!string.IsNullOrEmpty(row.DilFactor))
                    {
                        if (!AddRowToDilutionSequence(row))
                        {
                            return false;
                        }
                    }
                }
            }
            // Renumbers the whole list, existing rows included, so serial numbers run 1..n in list
            // order after each successful update.
            invalidSampleIdCount = 0;
            foreach (DilutionSequenceRow currRow in DilutionSequence)
            {
                currRow.SerialNumber = ++invalidSampleIdCount;
            }
            return true;
        }

        /// <summary>
        /// Builds a dilution job from the row and appends it unless a duplicate exists; returns
        /// false only when the row could not be parsed, and invalid but parsed rows are still
        /// added.
        /// </summary>
        internal bool AddRowToDilutionSequence(Sequence.SequenceRow seqRow)
        {
            lock (m_lockDilutionSequence)
            {
                m_errorMessage = string.Empty;
                // The handler's error field receives any parse error directly through the ref
                // argument and is cleared first so an old error is not reported.
                DilutionSequenceRow dilutionSequenceRow = DilutionHelper.PopulateDilutionSequence(seqRow, ref m_errorMessage);
                if (dilutionSequenceRow != null)
                {
                    bool passed = true;
                    // Stops at the first existing row that matches; a matching row means the new
                    // one is silently dropped while the method still returns true.
                    foreach (DilutionSequenceRow row in DilutionSequence)
                    {
                        // A matching parent RowId marks a duplicate, which lets repeated table
                        // updates re-add the same sequence without doubling rows.
                        if (row.ParentSequenceRow.RowId == dilutionSequenceRow.ParentSequenceRow.RowId)
                        {
                            passed = false;
                        }
                        if(passed)
                        {
                            // Rows with different RowIds still count as duplicates when sample
                            // name, sample type, replicate count and manual dilution all match.
                            if (dilutionSequenceRow.ParentSequenceRow.SampleName == row.ParentSequenceRow.SampleName &&
                            dilutionSequenceRow.ParentSequenceRow.SampleType == row.ParentSequenceRow.SampleType &&
                            dilutionSequenceRow.ParentSequenceRow.NumReps == row.ParentSequenceRow.NumReps &&
                            dilutionSequenceRow.ParentSequenceRow.ManualDilution == row.ParentSequenceRow.ManualDilution)
                            {
                                passed = false;
                            }
                        }
                        if(!passed)
                        {

                            break;
                        }
                    }
                    if(passed)
                    {
                        DilutionSequence.Add(dilutionSequenceRow);
                        DebugLog.Add("PrepareDilutionTable: Updated Dilution Sequence with Dil cup location " + dilutionSequenceRow.DilutionCupLocation);
                    }
                }
                else if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    // A null row with an empty error comes from an empty DilFactor and is treated
                    // as success.
                    return false;
                }
            }
            // The logging below runs outside the lock and reads the list while other threads may
            // change it.
            DebugLog.Add("AddRowToDilutionSequence: Total number of Dilution rows " + DilutionSequence.Count);

            int cnt = 1;
            foreach (var row in DilutionSequence)
            {
                DebugLog.Add(string.Format("AddRowToDilutionSequence: DILUTION ROW {0} | {1}", cnt, row.ToString()));
                ++cnt;
            }
            return true;
        }

        /// <summary>
        /// The clear is locked, but the rebuild in UpdateDilutionTable takes the lock separately
        /// per added row.
        /// </summary>
        bool ResetAndRefreshDilutionTable(Sequence.Sequence sequence)
        {
            lock (m_lockDilutionSequence)
            {
                /// Clear the dilution list.
                DilutionSequence.Clear();
            }
            /// Create new dilution list, if required
            if (!UpdateDilutionTable(sequence))
            {
                return false;
            }
            return true;
        }

        internal bool PrepareDilutionTable(Sequence.Sequence activeSequence, bool running)
        {
            // While dilution runs, rows after the last InProgress or Succeeded row are removed,
            // e.g. states Succeeded, InProgress, NotStarted, Failed lose the last two; the kept
            // rows stay and the sequence is then re-added, with kept RowIds skipped as duplicates.
            if (running)
            {
                DebugLog.Add("PrepareDilutionTable: Dilution is running.");
                /// Traverse in reverse to find the first valid sequence.
                for (int i = DilutionSequence.Count() - 1; i >= 0; i--)
                {
                    DilutionSequenceRow row = DilutionSequence[i];
                    if (row.State == DilutionSequenceRow.SequenceRunState.InProgress ||
                        row.State == DilutionSequenceRow.SequenceRunState.Succeeded)
                    {
                        break;
                    }
                    DebugLog.Add("PrepareDilutionTable: Removing Sequence " + row.ParentSequenceRow.SampleName);
                    lock (m_lockDilutionSequence)
                    {
                        DilutionSequence.Remove(row);
                    }
                }
                // Any removed row still present in the active sequence is added again as a fresh
                // NotStarted job.
                if (!UpdateDilutionTable(activeSequence))
                {
                    return false;
                }
            }
            else if (ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Running ||
                ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Paused)
            {
                // When the state machine is running or paused but dilution is not, existing rows
                // keep their state and only new sequence rows are appended.
                DebugLog.Add("PrepareDilutionTable: StateMachine is running/paused.");
                if (!UpdateDilutionTable(activeSequence))
                {
                    return false;
                }
            }
            else
            {
                // When idle, the whole list is discarded and rebuilt so every job starts from
                // NotStarted.
                DebugLog.Add("PrepareDilutionTable: Idle.");
                if (!ResetAndRefreshDilutionTable(activeSequence))
                {
                    return false;
                }
            }
            DebugLog.Add("PrepareDilutionTable: Total number of Dilution rows " + DilutionSequence.Count);
            return true;
        }

        /// <summary>
        /// Returns the first row in list order that is InProgress or NotStarted, so an interrupted
        /// job is resumed before later ones; Pending, Failed, Cancelled and Succeeded rows are
        /// passed over, and null means nothing is left.
        /// </summary>
        internal DilutionSequenceRow GetNextSequence()
        {
            lock (m_lockDilutionSequence)
            {
                foreach (DilutionSequenceRow row in DilutionSequence)
                {
                    if (row.State == DilutionSequenceRow.SequenceRunState.InProgress)
                    {
                        return row;
                    }
                    if (row.State == DilutionSequenceRow.SequenceRunState.NotStarted)
                    {
                        return row;
                    }
                }
            }
            return null;
        }

        public void PrintDilutionSequence()
        {
            StringBuilder sbMessage = new StringBuilder();
            foreach (DilutionSequenceRow row in DilutionSequence)
            {
                sbMessage.Append(row.ToString());
            }
            DebugLog.Add(sbMessage.ToString());           
        }

        /// <summary>
        /// Walks back from the end to the last InProgress or Succeeded row and returns its RowId
        /// plus one, e.g. RowId 7 gives 8; -1 when no row has started or finished.
        /// </summary>
        public int GetSafeRowIdToModifyDilutionSequence()
        {
            int rowId = -1;
            lock (m_lockDilutionSequence)
            {
                /// Traverse in reverse to find the first valid sequence.
                for (int i = DilutionSequence.Count() - 1; i >= 0; i--)
                {
                    DilutionSequenceRow row = DilutionSequence[i];
                    if (row.State == DilutionSequenceRow.SequenceRunState.InProgress ||
                        row.State == DilutionSequenceRow.SequenceRunState.Succeeded)
                    {
                        rowId = row.ParentSequenceRow.RowId + 1;
                        break;
                    }
                }
                return rowId;
            }
        }

        /// <summary>
        /// Only NotStarted counts as pending; each row passed over before a match has its state
        /// logged.
        /// </summary>
        public bool IsAnyDilutionPending()
        {
            lock(m_lockDilutionSequence)
            {
                foreach (DilutionSequenceRow row in DilutionSequence)
                {
                    if(row.State == DilutionSequenceRow.SequenceRunState.NotStarted)
                    {
                        return true;
                    }
                    DebugLog.Add("IsAnyDilutionPending() -> d.State: " + row.State);
                }
            }
            return false;
        }

        /// <summary>
        /// Revalidates every row against the current config in list order and returns false at the
        /// first invalid one, storing its newline-joined errors in both errorMessage and
        /// ErrorMessage.
        /// </summary>
        internal bool ValidateDilutionSequence(ref string errorMessage)
        {
            foreach (var row in m_dilutionSequence)
            {
                if (!row.CanPerformDilution())
                {
                    errorMessage = m_errorMessage = string.Join("\n", (row.ValidationErrors));
                    return false;
                }
            }
            return true;
        }
    }
}
