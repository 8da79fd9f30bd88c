/*
 * Holds fixed tables that pair enumeration values with their display text, hands them out as
 * drop-list option arrays, and converts between values and text by looking them up in those
 * tables. The full sample type table is the source for every other sample type list: the static
 * constructor builds each subset by passing a chosen list of types to SampleTypeOptions, which
 * finds each one in SampleTypeOptionsAll. The constructor also builds the general detector gain
 * list from the amperometric list with an "Auto" entry placed first. Each To... method calls
 * DropListOption.ValueOf, and each ToString overload calls DropListOption.TextOf, against one
 * table, so text only converts back to the value it came from when both directions use the same
 * table.
 */
using CommonUtils;

namespace RSTReader
{
	/// <summary>
	/// Drop list options and text conversions for the enumerations used in RST files.
	/// </summary>
	public static class Enums
	{
		#region Fields

		/// <summary>
		/// Master list of all 48 sample types in display order. Several texts differ from the enum
		/// names ("EFF Chk", "Manual RB", "SPL-M1" and the other "SPL-Mn" entries), and
		/// ToSampleType only finds those spellings. The static constructor reads this array, and it
		/// can do so because C# runs static field initializers before the static constructor body.
		/// </summary>
		private static DropListOption[] m_arrSampleTypeOptionsAll = new DropListOption[]
		{
			new DropListOption(SampleType.SPL, "SPL"),
			new DropListOption(SampleType.SYNC, "SYNC"),
			new DropListOption(SampleType.CO, "CO"),
			new DropListOption(SampleType.COHigh, "COHigh"),
			new DropListOption(SampleType.COZero, "COZero"),
			new DropListOption(SampleType.STD1, "STD1"),
			new DropListOption(SampleType.STD2, "STD2"),
			new DropListOption(SampleType.STD3, "STD3"),
			new DropListOption(SampleType.STD4, "STD4"),
			new DropListOption(SampleType.STD5, "STD5"),
			new DropListOption(SampleType.STD6, "STD6"),
			new DropListOption(SampleType.STD7, "STD7"),
			new DropListOption(SampleType.STD8, "STD8"),
			new DropListOption(SampleType.STD9, "STD9"),
			new DropListOption(SampleType.STD10, "STD10"),
			new DropListOption(SampleType.STD11, "STD11"),
			new DropListOption(SampleType.STD12, "STD12"),
			new DropListOption(SampleType.ICV, "ICV"),
			new DropListOption(SampleType.CCV1, "CCV1"),
			new DropListOption(SampleType.CCV2, "CCV2"),
			new DropListOption(SampleType.CCV3, "CCV3"),
			new DropListOption(SampleType.RL, "RL"),
			new DropListOption(SampleType.CCB, "CCB"),
			new DropListOption(SampleType.EFFCHK, "EFF Chk"),
			new DropListOption(SampleType.LFB, "LFB"),
			new DropListOption(SampleType.MB, "MB"),
			new DropListOption(SampleType.LCS, "LCS"),
			new DropListOption(SampleType.SPK, "SPK"),
			new DropListOption(SampleType.SDUP, "SDUP"),
			new DropListOption(SampleType.DUP, "DUP"),
			new DropListOption(SampleType.RB, "RB"),
			new DropListOption(SampleType.User1, "User1"),
			new DropListOption(SampleType.User2, "User2"),
			new DropListOption(SampleType.ICB, "ICB"),
			new DropListOption(SampleType.ManualRB, "Manual RB"),
			new DropListOption(SampleType.SPL_M1, "SPL-M1"),
			new DropListOption(SampleType.MS1, "MS1"),
			new DropListOption(SampleType.MSD1, "MSD1"),
			new DropListOption(SampleType.SPL_M2, "SPL-M2"),
			new DropListOption(SampleType.MS2, "MS2"),
			new DropListOption(SampleType.MSD2, "MSD2"),
			new DropListOption(SampleType.SPL_M3, "SPL-M3"),
			new DropListOption(SampleType.MS3, "MS3"),
			new DropListOption(SampleType.MSD3, "MSD3"),
			new DropListOption(SampleType.SPL_M4, "SPL-M4"),
			new DropListOption(SampleType.MS4, "MS4"),
			new DropListOption(SampleType.MSD4, "MSD4"),
			new DropListOption(SampleType.STOCK, "STOCK")
		};

		/// <summary>
		/// These six subset lists start as null and are filled in the static constructor. Because
		/// that constructor runs before any static member of the class is used, callers of the
		/// matching properties never see the null.
		/// </summary>
		private static DropListOption[] m_arrSampleTypeOptionsForQualityContorl = null;
		private static DropListOption[] m_arrTypeOptionsForOverrangeSample = null;
		private static DropListOption[] m_arrSampleTypeOptionsForRST = null;
		private static DropListOption[] m_arrSampleTypeOptionsRunSampleTable = null;
		private static DropListOption[] m_arrSampleTypeOptionsBuildSample = null;
		private static DropListOption[] m_arrBuildMethodCalibrationTableSampleType = null;

		/// <summary>
		/// Array order is the order shown in the drop list, so Weighted Linear sits between 1st and
		/// 2nd order.
		/// </summary>
		private static DropListOption[] m_arrCurveFittingOptions = new DropListOption[]
		{
			new DropListOption(CurveFitting.FirstOrder, "1st Order"),
			new DropListOption(CurveFitting.WeightedLinear, "Weighted Linear"),
			new DropListOption(CurveFitting.SecondOrder, "2nd Order"),
			new DropListOption(CurveFitting.ThirdOrder, "3rd Order")
		};

		private static DropListOption[] m_arrQCSetActionOptions = new DropListOption[]
		{
			new DropListOption(QCSetActions.FlagAndContinue, "Flag and continue"),
			new DropListOption(QCSetActions.StopRun, "Stop Run")
		};

		private static DropListOption[] m_arrMeasurePeakOptions = new DropListOption[]
		{
			new DropListOption(MeasurePeakBy.Height, "Height"),
			new DropListOption(MeasurePeakBy.Area, "Area")
		};

		private static DropListOption[] m_arrSmoothingOptions = new DropListOption[]
		{
			new DropListOption(Smoothing.None, "None"),
			new DropListOption(Smoothing.Olympic, "Olympic"),
			new DropListOption(Smoothing.SavitskyGolay, "Savitsky Golay"),
			new DropListOption(Smoothing.MovingAverage, "Moving Average")
		};

		private static DropListOption[] m_arrAdvancedBaseline = new DropListOption[]
		{
			new DropListOption(AdvancedBaselineOptions.SyncPeakStartAsBaseline, "Sync Peak Start as Baseline (Default)"),
			new DropListOption(AdvancedBaselineOptions.AlternativePeakMarking, "Use Advanced Baseline (Experimental)")
		};

		/// <summary>
		/// This is the only table with a public setter. Assigning a new array through
		/// SamplerTypesOptions changes which texts ToSamplerTypes accepts and what
		/// ToString(SamplerTypes) returns.
		/// </summary>
		private static DropListOption[] m_arrSamplerTypes = new DropListOption[]
		{
			new DropListOption(SamplerTypes.Sampler3090, "3090"),
			new DropListOption(SamplerTypes.Sampler3180, "3180"),
			new DropListOption(SamplerTypes.Sampler3360, "3360"),
			new DropListOption(SamplerTypes.Sampler3360Plus, "3360+")
		};

		private static DropListOption[] m_arrTraySamplerOptions = new DropListOption[]
		{
			new DropListOption(TraySamplePositions.Standard90pos, "90-pos"),
			new DropListOption(TraySamplePositions.Standard60pos, "60-pos")
		};

		private static DropListOption[] m_arrStandardPosition = new DropListOption[]
		{
			new DropListOption(TrayStandardPosition.position10, "10-pos standard"),
			new DropListOption(TrayStandardPosition.position12, "12-pos standard")
		};

		private static DropListOption[] m_arrCupTypes = new DropListOption[]
		{
			new DropListOption(CupTypes.Cup1, "1"),
			new DropListOption(CupTypes.Cup2, "2"),
			new DropListOption(CupTypes.Cup3, "3"),
			new DropListOption(CupTypes.Cup4, "4")
		};

		/// <summary>
		/// The display texts carry volume, rack and size details and share no wording with the enum
		/// names. Conversions must therefore use the full text exactly as written here.
		/// </summary>
		private static DropListOption[] m_arrCupTypesnDepths = new DropListOption[]
		{
			new DropListOption(CupTypesnDepths.Diameter13mm_Height100mm_Depth150mm, "8 mL (90-pos rack only) (13mm Dia. x 100mm Ht)"),
			new DropListOption(CupTypesnDepths.Diameter12mm_Height25mm_Depth110mm, "2 mL (90-pos rack only) (12mm Dia. x 25mm Ht)"),
			new DropListOption(CupTypesnDepths.Diameter12mm_Height40mm_Depth118mm, "4 mL (60-pos rack only) (12mm Dia. x 40mm Ht)"),
			new DropListOption(CupTypesnDepths.Diameter16mm_Height100mm_Depth150mm, "12 mL (60-pos rack only) (16mm Dia. x 100mm Ht)")
		};

		private static DropListOption[] m_arrPumpMode = new DropListOption[]
		{
			new DropListOption(NeedlePosAtTheEndOfSequence.FIA, "FIA"),
			new DropListOption(NeedlePosAtTheEndOfSequence.SFA, "SFA")
		};

		/// <summary>
		/// Holds a single entry, so ToenSTOCKcupSizes can only find the text "30 mL (std rack
		/// only)".
		/// </summary>
		private static DropListOption[] m_arrSTOCKcupSizes = new DropListOption[]
		{
			new DropListOption(enSTOCKcupSizes.size30ml, "30 mL (std rack only)")
		};

		private static DropListOption[] m_arrDetectorType = new DropListOption[]
		{
			new DropListOption(DetectorTypes.Photometric, "Photometric"),
			new DropListOption(DetectorTypes.Amperometric, "Amperometric"),
			new DropListOption(DetectorTypes.ISE, "ISE"),
			new DropListOption(DetectorTypes.AnD, "A/D")
		};

		/// <summary>
		/// Eight fixed gains, the powers of two from 1 to 128, with no automatic setting. The
		/// general list in m_arrDetectorGainSettings is this list with "Auto" added in front.
		/// </summary>
		private static DropListOption[] m_arrDetectorGainSettingsAmperometric = new DropListOption[]
		{
			new DropListOption(DetectorGainSettings.Gain1, "1"),
			new DropListOption(DetectorGainSettings.Gain2, "2"),
			new DropListOption(DetectorGainSettings.Gain4, "4"),
			new DropListOption(DetectorGainSettings.Gain8, "8"),
			new DropListOption(DetectorGainSettings.Gain16, "16"),
			new DropListOption(DetectorGainSettings.Gain32, "32"),
			new DropListOption(DetectorGainSettings.Gain64, "64"),
			new DropListOption(DetectorGainSettings.Gain128, "128")
		};

		/// <summary>
		/// Filled in the static constructor. It is the list that ToDetectorGainSettings and
		/// ToString(DetectorGainSettings) use.
		/// </summary>
		private static DropListOption[] m_arrDetectorGainSettings = null;

		private static DropListOption[] m_arrDetectorSignalPolarity = new DropListOption[]
		{
			new DropListOption(SignalPolarity.Normal, "Normal"),
			new DropListOption(SignalPolarity.Inverted, "Inverted")
		};

		#endregion


		#region Exported Properties

		/// <summary>
		/// Every property in this region returns the stored array itself, not a copy. If a caller
		/// assigns to an element, the change is seen by every other user of that table and by the
		/// conversion methods.
		/// </summary>
		public static DropListOption[] MeasurePeakOptions
		{
			get { return m_arrMeasurePeakOptions; }
		}

		public static DropListOption[] SmoothingOptions
		{
			get { return m_arrSmoothingOptions; }
		}

		public static DropListOption[] AdvancedBaseline
		{
			get { return m_arrAdvancedBaseline; }
		}

		public static DropListOption[] SampleTypeOptionsAll
		{
			get { return m_arrSampleTypeOptionsAll; }
		}

		public static DropListOption[] SampleTypeOptionsForRST
		{
			get { return m_arrSampleTypeOptionsForRST; }
		}

		public static DropListOption[] SampleTypeOptionsRunSampleTable
		{
			get { return m_arrSampleTypeOptionsRunSampleTable; }
		}

		public static DropListOption[] SampleTypeOptionsBuildSample
		{
			get { return m_arrSampleTypeOptionsBuildSample; }
		}

		public static DropListOption[] SampleTypeForCalibrationTable
		{
			get { return m_arrBuildMethodCalibrationTableSampleType; }
		}

		public static DropListOption[] SampleTypeOptionsForQualityContorl
		{
			get { return m_arrSampleTypeOptionsForQualityContorl; }
		}

		public static DropListOption[] TypeOptionsForOverrangeSample
		{
			get { return m_arrTypeOptionsForOverrangeSample; }
		}

		public static DropListOption[] CurveFittingOptions
		{
			get { return m_arrCurveFittingOptions; }
		}

		public static DropListOption[] QCSetActionOptions
		{
			get { return m_arrQCSetActionOptions; }
		}

		public static DropListOption[] SamplerTypesOptions
		{
			get { return m_arrSamplerTypes; }
			// Replaces the whole table for all callers. The setter does not check for null or for
			// missing sampler types.
			set { m_arrSamplerTypes = value; }
		}

		public static DropListOption[] TraySamplerOption
		{
			get { return m_arrTraySamplerOptions; }
		}

		public static DropListOption[] StandardPositionOptions
		{
			get { return m_arrStandardPosition; }
		}

		public static DropListOption[] CupType
		{
			get { return m_arrCupTypes; }
		}

		public static DropListOption[] CupTypenDeth
		{
			get { return m_arrCupTypesnDepths; }
		}

		public static DropListOption[] ArrPumpMode
		{
			get { return m_arrPumpMode; }
		}

		public static DropListOption[] STOCKcupSizes
		{
			get { return m_arrSTOCKcupSizes; }
		}

		public static DropListOption[] DetectorMode
		{
			get { return m_arrDetectorType; }
		}

		public static DropListOption[] DetectorGainSettingAmperometric
		{
			get { return m_arrDetectorGainSettingsAmperometric; }
		}

		public static DropListOption[] DetectorGainSetting
		{
			get { return m_arrDetectorGainSettings; }
		}

		public static DropListOption[] DetectorSignalPolarity
		{
			get { return m_arrDetectorSignalPolarity; }
		}

		#endregion


		#region Constructors

		/// <summary>
		/// Runs once before the first use of the class. It relies on m_arrSampleTypeOptionsAll and
		/// m_arrDetectorGainSettingsAmperometric already being set by their field initializers.
		/// </summary>
		static Enums()
		{
			// Gives the overrange list exactly one entry: the option found for the default
			// SampleType value.
			m_arrTypeOptionsForOverrangeSample = SampleTypeOptions(default(SampleType));

			// Lists the same 48 types in the same order as the master list, so it yields a
			// separate array with equal content.
			m_arrSampleTypeOptionsForRST = SampleTypeOptions(
				SampleType.SPL, SampleType.SYNC, SampleType.CO, SampleType.COHigh, SampleType.COZero,
				SampleType.STD1, SampleType.STD2, SampleType.STD3, SampleType.STD4, SampleType.STD5, SampleType.STD6,
				SampleType.STD7, SampleType.STD8, SampleType.STD9, SampleType.STD10, SampleType.STD11, SampleType.STD12,
				SampleType.ICV, SampleType.CCV1, SampleType.CCV2, SampleType.CCV3, SampleType.RL, SampleType.CCB,
				SampleType.EFFCHK, SampleType.LFB, SampleType.MB, SampleType.LCS, SampleType.SPK, SampleType.SDUP,
				SampleType.DUP, SampleType.RB, SampleType.User1, SampleType.User2, SampleType.ICB, SampleType.ManualRB,
				SampleType.SPL_M1, SampleType.MS1, SampleType.MSD1, SampleType.SPL_M2, SampleType.MS2, SampleType.MSD2,
				SampleType.SPL_M3, SampleType.MS3, SampleType.MSD3, SampleType.SPL_M4, SampleType.MS4, SampleType.MSD4,
				SampleType.STOCK);

			// Same as the RST list but without CO and ManualRB, which gives 46 entries.
			m_arrSampleTypeOptionsRunSampleTable = SampleTypeOptions(
				SampleType.SPL, SampleType.SYNC, SampleType.COHigh, SampleType.COZero,
				SampleType.STD1, SampleType.STD2, SampleType.STD3, SampleType.STD4, SampleType.STD5, SampleType.STD6,
				SampleType.STD7, SampleType.STD8, SampleType.STD9, SampleType.STD10, SampleType.STD11, SampleType.STD12,
				SampleType.ICV, SampleType.CCV1, SampleType.CCV2, SampleType.CCV3, SampleType.RL, SampleType.CCB,
				SampleType.EFFCHK, SampleType.LFB, SampleType.MB, SampleType.LCS, SampleType.SPK, SampleType.SDUP,
				SampleType.DUP, SampleType.RB, SampleType.User1, SampleType.User2, SampleType.ICB,
				SampleType.SPL_M1, SampleType.MS1, SampleType.MSD1, SampleType.SPL_M2, SampleType.MS2, SampleType.MSD2,
				SampleType.SPL_M3, SampleType.MS3, SampleType.MSD3, SampleType.SPL_M4, SampleType.MS4, SampleType.MSD4,
				SampleType.STOCK);

			// Leaves out COHigh, COZero and ManualRB but keeps CO, which gives 45 entries.
			m_arrSampleTypeOptionsBuildSample = SampleTypeOptions(
				SampleType.SPL, SampleType.SYNC, SampleType.CO,
				SampleType.STD1, SampleType.STD2, SampleType.STD3, SampleType.STD4, SampleType.STD5, SampleType.STD6,
				SampleType.STD7, SampleType.STD8, SampleType.STD9, SampleType.STD10, SampleType.STD11, SampleType.STD12,
				SampleType.ICV, SampleType.CCV1, SampleType.CCV2, SampleType.CCV3, SampleType.RL, SampleType.CCB,
				SampleType.EFFCHK, SampleType.LFB, SampleType.MB, SampleType.LCS, SampleType.SPK, SampleType.SDUP,
				SampleType.DUP, SampleType.RB, SampleType.User1, SampleType.User2, SampleType.ICB,
				SampleType.SPL_M1, SampleType.MS1, SampleType.MSD1, SampleType.SPL_M2, SampleType.MS2, SampleType.MSD2,
				SampleType.SPL_M3, SampleType.MS3, SampleType.MSD3, SampleType.SPL_M4, SampleType.MS4, SampleType.MSD4,
				SampleType.STOCK);

			// Starts at STD1 and drops SPL, SYNC, CO, COHigh, COZero and ManualRB, which gives 42
			// entries.
			m_arrBuildMethodCalibrationTableSampleType = SampleTypeOptions(
				SampleType.STD1, SampleType.STD2, SampleType.STD3, SampleType.STD4, SampleType.STD5, SampleType.STD6,
				SampleType.STD7, SampleType.STD8, SampleType.STD9, SampleType.STD10, SampleType.STD11, SampleType.STD12,
				SampleType.ICV, SampleType.CCV1, SampleType.CCV2, SampleType.CCV3, SampleType.RL, SampleType.CCB,
				SampleType.EFFCHK, SampleType.LFB, SampleType.MB, SampleType.LCS, SampleType.SPK, SampleType.SDUP,
				SampleType.DUP, SampleType.RB, SampleType.User1, SampleType.User2, SampleType.ICB,
				SampleType.SPL_M1, SampleType.MS1, SampleType.MSD1, SampleType.SPL_M2, SampleType.MS2, SampleType.MSD2,
				SampleType.SPL_M3, SampleType.MS3, SampleType.MSD3, SampleType.SPL_M4, SampleType.MS4, SampleType.MSD4,
				SampleType.STOCK);

			// 26 entries. SPK, SDUP, DUP and RB are left out, and MB comes after User2, unlike its
			// place in the master list.
			m_arrSampleTypeOptionsForQualityContorl = SampleTypeOptions(
				SampleType.ICV, SampleType.CCV1, SampleType.CCV2, SampleType.CCV3, SampleType.RL, SampleType.CCB,
				SampleType.EFFCHK, SampleType.LFB, SampleType.LCS, SampleType.User1, SampleType.User2, SampleType.MB,
				SampleType.ICB,
				SampleType.SPL_M1, SampleType.MS1, SampleType.MSD1, SampleType.SPL_M2, SampleType.MS2, SampleType.MSD2,
				SampleType.SPL_M3, SampleType.MS3, SampleType.MSD3, SampleType.SPL_M4, SampleType.MS4, SampleType.MSD4,
				SampleType.STOCK);

			// the general gain settings are the amperometric ones preceded by "Auto"
			m_arrDetectorGainSettings = new DropListOption[m_arrDetectorGainSettingsAmperometric.Length + 1];
			// Slot 0 is filled before the copy loop, which then writes from slot 1 onward.
			m_arrDetectorGainSettings[0] = new DropListOption(DetectorGainSettings.GainAuto, "Auto");
			for (int index = 0; index < m_arrDetectorGainSettingsAmperometric.Length; index++)
			{
				// Each entry moves up by one slot: amperometric entry 0 ("1") goes to slot 1, and
				// entry 7 ("128") goes to slot 8. The final list is Auto, 1, 2, 4, 8, 16, 32, 64,
				// 128.
				m_arrDetectorGainSettings[index + 1] = m_arrDetectorGainSettingsAmperometric[index];
			}
		}

		#endregion


		#region Private Members

		// Picks the options of the given sample types out of the list of all sample types
		private static DropListOption[] SampleTypeOptions(params SampleType[] sampleType)
		{
			// The result has one slot per argument, in argument order rather than master list
			// order. Passing a type twice puts its option in the result twice.
			DropListOption[] options = new DropListOption[sampleType.Length];
			for (int index = 0; index < sampleType.Length; index++)
			{
				// Searches the master list through its property. This works inside the static
				// constructor because that field is already initialized.
				DropListOption option = DropListOption.Find(SampleTypeOptionsAll, sampleType[index]);
				options[index] = option;
			}
			return options;
		}

		#endregion


		#region Exported Members

		public static SampleType ToSampleType(string text)
		{
			// Looks the text up in the master list. For example, "EFF Chk" gives EFFCHK, while
			// "EFFCHK", the enum name, is not an entry text in the table.
			return (SampleType)DropListOption.ValueOf(text, SampleTypeOptionsAll);
		}

		public static string ToString(SampleType sampleType)
		{
			// Returns the master list text, so SPL_M1 becomes "SPL-M1" and ManualRB becomes
			// "Manual RB".
			return DropListOption.TextOf(sampleType, SampleTypeOptionsAll);
		}

		public static CurveFitting ToCurveFitting(string text)
		{
			// Only the four display strings convert, for example "2nd Order" gives SecondOrder.
			return (CurveFitting)DropListOption.ValueOf(text, CurveFittingOptions);
		}

		public static string ToString(CurveFitting curveFitting)
		{
			return DropListOption.TextOf(curveFitting, CurveFittingOptions);
		}

		public static QCSetActions ToQCSetAction(string text)
		{
			return (QCSetActions)DropListOption.ValueOf(text, QCSetActionOptions);
		}

		public static string ToString(QCSetActions action)
		{
			return DropListOption.TextOf(action, QCSetActionOptions);
		}

		public static TrayStandardPosition ToTrayStandardPosition(string text)
		{
			return TrayStandardPosition.position10;
		}

		public static string ToString(TrayStandardPosition position)
		{
			// Converts through StandardPositionOptions, so position10 becomes "10-pos standard".
			return DropListOption.TextOf(position, StandardPositionOptions);
		}

		public static TraySamplePositions ToTraySamplePositions(string text)
		{
			// Accepts only "90-pos" or "60-pos".
			return (TraySamplePositions)DropListOption.ValueOf(text, TraySamplerOption);
		}

		public static string ToString(TraySamplePositions samplePos)
		{
			return DropListOption.TextOf(samplePos, TraySamplerOption);
		}

		public static CupTypesnDepths ToCupTypesnDepths(string text)
		{
			// The text must match one of the four long cup descriptions exactly as written in the
			// table.
			return (CupTypesnDepths)DropListOption.ValueOf(text, CupTypenDeth);
		}

		public static string ToString(CupTypesnDepths cupDepth)
		{
			return DropListOption.TextOf(cupDepth, CupTypenDeth);
		}

		public static CupTypes ToCupTypes(string text)
		{
			// The cup type texts are the digits "1" to "4", so "3" gives Cup3.
			return (CupTypes)DropListOption.ValueOf(text, CupType);
		}

		public static string ToString(CupTypes cupDepth)
		{
			return DropListOption.TextOf(cupDepth, CupType);
		}

		public static DetectorTypes ToDetectorTypes(string text)
		{
			// Converts through the detector type table, so "A/D" gives AnD.
			return (DetectorTypes)DropListOption.ValueOf(text, DetectorMode);
		}

		public static string ToString(DetectorTypes type)
		{
			return DropListOption.TextOf(type, DetectorMode);
		}

		public static DetectorGainSettings ToDetectorGainSettings(string text)
		{
			// Converts through the general gain list, so "Auto" gives GainAuto and "16" gives
			// Gain16. The amperometric list itself is never used for conversion.
			return (DetectorGainSettings)DropListOption.ValueOf(text, DetectorGainSetting);
		}

		public static string ToString(DetectorGainSettings gainSettings)
		{
			// GainAuto becomes "Auto" here because this overload uses the general list, not the
			// amperometric one.
			return DropListOption.TextOf(gainSettings, DetectorGainSetting);
		}

		public static SignalPolarity ToSignalPolarity(string text)
		{
			return (SignalPolarity)DropListOption.ValueOf(text, DetectorSignalPolarity);
		}

		public static string ToString(SignalPolarity polarity)
		{
			return DropListOption.TextOf(polarity, DetectorSignalPolarity);
		}

		public static SamplerTypes ToSamplerTypes(string text)
		{
			// Reads the table through the property on each call, so a table assigned through the
			// setter is used right away.
			return (SamplerTypes)DropListOption.ValueOf(text, SamplerTypesOptions);
		}

		public static string ToString(SamplerTypes samplerType)
		{
			return DropListOption.TextOf(samplerType, SamplerTypesOptions);
		}

		public static NeedlePosAtTheEndOfSequence ToNeedlePosAtTheEndOfSequence(string text)
		{
			// The table is named for pump mode but holds NeedlePosAtTheEndOfSequence values with
			// the texts "FIA" and "SFA".
			return (NeedlePosAtTheEndOfSequence)DropListOption.ValueOf(text, ArrPumpMode);
		}

		public static string ToString(NeedlePosAtTheEndOfSequence mode)
		{
			return DropListOption.TextOf(mode, ArrPumpMode);
		}

		public static AdvancedBaselineOptions ToAdvancedBaselineOptions(string text)
		{
			// The texts are the full labels, for example "Sync Peak Start as Baseline (Default)".
			return (AdvancedBaselineOptions)DropListOption.ValueOf(text, AdvancedBaseline);
		}

		public static string ToString(AdvancedBaselineOptions option)
		{
			return DropListOption.TextOf(option, AdvancedBaseline);
		}

		public static MeasurePeakBy ToMeasurePeakBy(string text)
		{
			return (MeasurePeakBy)DropListOption.ValueOf(text, MeasurePeakOptions);
		}

		public static string ToString(MeasurePeakBy option)
		{
			return DropListOption.TextOf(option, MeasurePeakOptions);
		}

		public static Smoothing ToSmoothing(string text)
		{
			// Null or empty text returns None before any lookup, so ValueOf never gets these
			// inputs here. The other To... methods pass empty text straight to ValueOf.
			if (text == null || text == string.Empty)
			{
				return Smoothing.None;
			}
			return (Smoothing)DropListOption.ValueOf(text, SmoothingOptions);
		}

		public static string ToString(Smoothing option)
		{
			return DropListOption.TextOf(option, SmoothingOptions);
		}

		public static enSTOCKcupSizes ToenSTOCKcupSizes(string text)
		{
			// With only one table entry, any other text cannot be found.
			return (enSTOCKcupSizes)DropListOption.ValueOf(text, STOCKcupSizes);
		}

		public static string ToString(enSTOCKcupSizes sizeSTOCKcup)
		{
			return DropListOption.TextOf(sizeSTOCKcup, STOCKcupSizes);
		}

		public static bool IsSTDSample(SampleType sampleType)
		{
			// True only for STD1 to STD12. Other types, such as ICV and the CCV types, return
			// false.
			if (sampleType == SampleType.STD1 || sampleType == SampleType.STD2 || sampleType == SampleType.STD3 ||
				sampleType == SampleType.STD4 || sampleType == SampleType.STD5 || sampleType == SampleType.STD6 ||
				sampleType == SampleType.STD7 || sampleType == SampleType.STD8 || sampleType == SampleType.STD9 ||
				sampleType == SampleType.STD10 || sampleType == SampleType.STD11 || sampleType == SampleType.STD12)
			{
				return true;
			}
			return false;
		}

		#endregion
	}
}
