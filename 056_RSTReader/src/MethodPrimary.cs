/*
 * Holds a method's sampler settings as the "[Method.Primary]" section and moves them between
 * memory, .NET binary serialization and the text fields of that section. Initialize sets the
 * defaults and creates both arrays: the tray options with TrayCount entries, and the cup
 * configurations with one entry per value of CupTypes. CopyFrom and the serialization constructor
 * fill the same fields from another instance or from a stream. ExchangeData writes enumerations as
 * option text on ToRST and reads them back through ReadOption on FromRST. A read only fills arrays
 * that already exist, so their lengths must be set before any read.
 */
using System;
using System.Runtime.Serialization;

namespace RSTReader
{
    /// <summary>
    /// Sampler settings of a method (primary chassis): sampler type, tray layouts, standard
    /// positions, cup types with their needle depths, and the rinse pump behaviour.
    /// </summary>
    [Serializable]
    public class MethodPrimary : RSTSection
    {
        /// <summary>
        /// Length of the tray array that Initialize creates; with it, ExchangeData handles the
        /// fields TraySamplerOption_1 to TraySamplerOption_4.
        /// </summary>
        public const int TrayCount = 4;

        private SamplerTypes m_eSamplerType;
        private TraySamplePositions[] m_arrTraySamplerOption;
        private TrayStandardPosition m_eStandardPosition3090;
        private TrayStandardPosition m_eStandardPosition3180;
        private TrayStandardPosition m_eStandardPosition3360;
        private TrayStandardPosition m_eStandardPosition3360Plus;
        private CupTypes m_eCupType;
        private CupTypesnDepthsConfig[] m_arrCupTypesnDepthsConfigs;
        private enSTOCKcupSizes m_eSTOCKcupSize;
        private NeedlePosAtTheEndOfSequence m_ePumpMode;
        private bool m_bPeckProbeDuringRinsing;
        private bool m_bTurnRinsePumpOff;

        public SamplerTypes SamplerType { get { return m_eSamplerType; } set { m_eSamplerType = value; } }
        /// <summary>
        /// The setter stores the array as given, so the array's own length, not TrayCount, decides
        /// how many tray fields ExchangeData writes or reads.
        /// </summary>
        public TraySamplePositions[] TraySamplerOption { get { return m_arrTraySamplerOption; } set { m_arrTraySamplerOption = value; } }
        public TrayStandardPosition StandardPosition3090 { get { return m_eStandardPosition3090; } set { m_eStandardPosition3090 = value; } }
        public TrayStandardPosition StandardPosition3180 { get { return m_eStandardPosition3180; } set { m_eStandardPosition3180 = value; } }
        public TrayStandardPosition StandardPosition3360 { get { return m_eStandardPosition3360; } set { m_eStandardPosition3360 = value; } }
        public TrayStandardPosition StandardPosition3360Plus { get { return m_eStandardPosition3360Plus; } set { m_eStandardPosition3360Plus = value; } }
        public CupTypes CupType { get { return m_eCupType; } set { m_eCupType = value; } }
        // One entry per CupTypes value, indexed by (int)cupType.
        public CupTypesnDepthsConfig[] CupTypesnDepthsConfigs { get { return m_arrCupTypesnDepthsConfigs; } set { m_arrCupTypesnDepthsConfigs = value; } }
        // Needle depth set for the STOCK cup type.
        public int STOCKNeedleDepth { get { return m_arrCupTypesnDepthsConfigs[(int)CupTypes.STOCK].NeedleDepth; } }
        public enSTOCKcupSizes STOCKcupSize { get { return m_eSTOCKcupSize; } set { m_eSTOCKcupSize = value; } }
        public NeedlePosAtTheEndOfSequence PumpMode { get { return m_ePumpMode; } set { m_ePumpMode = value; } }
        public bool PeckProbeDuringRinsing { get { return m_bPeckProbeDuringRinsing; } set { m_bPeckProbeDuringRinsing = value; } }
        public bool TurnRinsePumpOff { get { return m_bTurnRinsePumpOff; } set { m_bTurnRinsePumpOff = value; } }

        /// <summary>
        /// Initialize runs inside the constructor, so both arrays exist before ExchangeData loops
        /// over them or STOCKNeedleDepth indexes into the cup array.
        /// </summary>
        public MethodPrimary()
            : base("[Method.Primary]")
        {
            Initialize();
        }

        /// <summary>
        /// Reads each value under the key that GetObjectData writes; Initialize is not called here,
        /// so the arrays keep the lengths they were saved with. A key missing from the stream makes
        /// GetValue throw.
        /// </summary>
        public MethodPrimary(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            SamplerType = (SamplerTypes)info.GetValue("SamplerType", typeof(SamplerTypes));
            TraySamplerOption = (TraySamplePositions[])info.GetValue("TraySamplerOption", typeof(TraySamplePositions[]));
            StandardPosition3090 = (TrayStandardPosition)info.GetValue("StandardPosition3090", typeof(TrayStandardPosition));
            StandardPosition3180 = (TrayStandardPosition)info.GetValue("StandardPosition3180", typeof(TrayStandardPosition));
            StandardPosition3360 = (TrayStandardPosition)info.GetValue("StandardPosition3360", typeof(TrayStandardPosition));
            StandardPosition3360Plus = (TrayStandardPosition)info.GetValue("StandardPosition3360Plus", typeof(TrayStandardPosition));
            CupType = (CupTypes)info.GetValue("CupType", typeof(CupTypes));
            CupTypesnDepthsConfigs = (CupTypesnDepthsConfig[])info.GetValue("CupTypesnDepthsConfigs", typeof(CupTypesnDepthsConfig[]));
            STOCKcupSize = (enSTOCKcupSizes)info.GetValue("STOCKcupSize", typeof(enSTOCKcupSizes));
            PumpMode = (NeedlePosAtTheEndOfSequence)info.GetValue("PumpMode", typeof(NeedlePosAtTheEndOfSequence));
            // The two flags are read with GetBoolean; every other field is read with GetValue and
            // its type, then cast.
            PeckProbeDuringRinsing = info.GetBoolean("PeckProbeDuringRinsing");
            TurnRinsePumpOff = info.GetBoolean("TurnRinsePumpOff");
        }

        /// <summary>
        /// Base data goes first, then each field under the same key the serialization constructor
        /// reads; renaming a key in one place requires the same change in the other.
        /// </summary>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("SamplerType", SamplerType);
            sInfo.AddValue("TraySamplerOption", TraySamplerOption);
            sInfo.AddValue("StandardPosition3090", StandardPosition3090);
            sInfo.AddValue("StandardPosition3180", StandardPosition3180);
            sInfo.AddValue("StandardPosition3360", StandardPosition3360);
            sInfo.AddValue("StandardPosition3360Plus", StandardPosition3360Plus);
            sInfo.AddValue("CupType", CupType);
            sInfo.AddValue("CupTypesnDepthsConfigs", CupTypesnDepthsConfigs);
            sInfo.AddValue("STOCKcupSize", STOCKcupSize);
            sInfo.AddValue("PumpMode", PumpMode);
            sInfo.AddValue("PeckProbeDuringRinsing", PeckProbeDuringRinsing);
            sInfo.AddValue("TurnRinsePumpOff", TurnRinsePumpOff);
        }

        /// <summary>
        /// Resets every field to its default and replaces both arrays, so entries a caller set
        /// earlier are dropped rather than edited.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_eSamplerType = SamplerTypes.None;
            // A new array of an enumeration type starts with every element at that type's zero
            // value.
            m_arrTraySamplerOption = new TraySamplePositions[TrayCount];
            m_eStandardPosition3090 = TrayStandardPosition.position10;
            m_eStandardPosition3180 = TrayStandardPosition.position10;
            m_eStandardPosition3360 = TrayStandardPosition.position10;
            m_eStandardPosition3360Plus = TrayStandardPosition.position10;
            m_eCupType = CupTypes.Cup1;
            // The cup array length follows the number of values that Enum.GetValues returns for
            // CupTypes, so it grows when that enumeration grows.
            int nCupTypes = Enum.GetValues(typeof(CupTypes)).Length;
            m_arrCupTypesnDepthsConfigs = new CupTypesnDepthsConfig[nCupTypes];
            for (int i = 0; i < nCupTypes; i++)
            {
                m_arrCupTypesnDepthsConfigs[i] = new CupTypesnDepthsConfig();
                // Each entry records its own array position; with three cup types, the entries get
                // 0, 1 and 2.
                m_arrCupTypesnDepthsConfigs[i].CupTypeIndex = i;
            }
            m_eSTOCKcupSize = enSTOCKcupSizes.size30ml;
            m_ePumpMode = NeedlePosAtTheEndOfSequence.FIA;
            m_bPeckProbeDuringRinsing = false;
            m_bTurnRinsePumpOff = false;
        }

        /// <summary>
        /// Deep copy: the tray array is cloned, and each cup configuration is rebuilt with its copy
        /// constructor. The cup array takes the source's length, not the enumeration count, and a
        /// source with a null array throws here.
        /// </summary>
        public void CopyFrom(MethodPrimary src)
        {
            base.CopyFrom(src);
            SamplerType = src.SamplerType;
            // Clone gives a new array, so changing one method's tray options later does not change
            // the other's.
            TraySamplerOption = (TraySamplePositions[])src.TraySamplerOption.Clone();
            StandardPosition3090 = src.StandardPosition3090;
            StandardPosition3180 = src.StandardPosition3180;
            StandardPosition3360 = src.StandardPosition3360;
            StandardPosition3360Plus = src.StandardPosition3360Plus;
            CupType = src.CupType;
            CupTypesnDepthsConfigs = new CupTypesnDepthsConfig[src.CupTypesnDepthsConfigs.Length];
            for (int i = 0; i < src.CupTypesnDepthsConfigs.Length; i++)
            {
                CupTypesnDepthsConfigs[i] = new CupTypesnDepthsConfig(src.CupTypesnDepthsConfigs[i]);
                // The index is reset to the entry's new position, whatever index the source entry
                // held.
                CupTypesnDepthsConfigs[i].CupTypeIndex = i;
            }
            STOCKcupSize = src.STOCKcupSize;
            PumpMode = src.PumpMode;
            PeckProbeDuringRinsing = src.PeckProbeDuringRinsing;
            TurnRinsePumpOff = src.TurnRinsePumpOff;
        }

        /// <summary>
        /// The base section exchanges first, then the two booleans through the generic field
        /// exchange in both directions. The remaining fields are split by direction because
        /// enumerations pass through text conversion.
        /// </summary>
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            ExchangeData(direction, "PeckProbeDuringRinsing");
            ExchangeData(direction, "TurnRinsePumpOff");

            // Enumerations go to the file as their option text; cup types one line each, as
            // "CupTypesnDepth_<n>=<cup type>,<needle depth>".
            if (direction == ExchangeDirection.ToRST)
            {
                SetValue("SamplerType", (object)Enums.ToString(SamplerType));
                for (int i = 0; i < TraySamplerOption.Length; i++)
                {
                    // Field names count trays from 1: array entry 0 is written as
                    // TraySamplerOption_1 and entry 3 as TraySamplerOption_4.
                    SetValue("TraySamplerOption_" + (i + 1).ToString(), (object)Enums.ToString(TraySamplerOption[i]));
                }
                SetValue("StandardPosition3090", (object)Enums.ToString(StandardPosition3090));
                SetValue("StandardPosition3180", (object)Enums.ToString(StandardPosition3180));
                SetValue("StandardPosition3360", (object)Enums.ToString(StandardPosition3360));
                SetValue("StandardPosition3360Plus", (object)Enums.ToString(StandardPosition3360Plus));
                SetValue("CupType", (object)Enums.ToString(CupType));
                SetValue("STOCKcupSize", (object)Enums.ToString(STOCKcupSize));
                SetValue("PumpMode", (object)Enums.ToString(PumpMode));
                for (int i = 0; i < CupTypesnDepthsConfigs.Length; i++)
                {
                    // GetRSTLineValue supplies the whole text after "=", and
                    // PopulateFromRSTLineValue parses that same text back on a read.
                    SetValue("CupTypesnDepth_" + (i + 1).ToString(), (object)CupTypesnDepthsConfigs[i].GetRSTLineValue());
                }
            }
            else
            {
                // Each read passes the current value as the fallback, so a field missing from the
                // section keeps the value from Initialize, CopyFrom or an earlier read.
                SamplerType = ReadOption("SamplerType", SamplerType, Enums.ToSamplerTypes);
                for (int i = 0; i < TraySamplerOption.Length; i++)
                {
                    // Reads into the existing array, so with four entries a TraySamplerOption_5
                    // field in the section is never looked at.
                    TraySamplerOption[i] = ReadOption("TraySamplerOption_" + (i + 1).ToString(), TraySamplerOption[i], Enums.ToTraySamplePositions);
                }
                StandardPosition3090 = ReadOption("StandardPosition3090", StandardPosition3090, Enums.ToTrayStandardPosition);
                StandardPosition3180 = ReadOption("StandardPosition3180", StandardPosition3180, Enums.ToTrayStandardPosition);
                StandardPosition3360 = ReadOption("StandardPosition3360", StandardPosition3360, Enums.ToTrayStandardPosition);
                StandardPosition3360Plus = ReadOption("StandardPosition3360Plus", StandardPosition3360Plus, Enums.ToTrayStandardPosition);
                CupType = ReadOption("CupType", CupType, Enums.ToCupTypes);
                STOCKcupSize = ReadOption("STOCKcupSize", STOCKcupSize, Enums.ToenSTOCKcupSizes);
                PumpMode = ReadOption("PumpMode", PumpMode, Enums.ToNeedlePosAtTheEndOfSequence);
                for (int i = 0; i < CupTypesnDepthsConfigs.Length; i++)
                {
                    // An empty or missing line leaves that cup entry unchanged; otherwise the
                    // existing entry is updated in place.
                    string s = (string)GetValue("CupTypesnDepth_" + (i + 1).ToString(), typeof(string));
                    if (!string.IsNullOrEmpty(s))
                    {
                        CupTypesnDepthsConfigs[i].PopulateFromRSTLineValue(s);
                    }
                }
            }
        }

        // The option with the field's text; a missing field or a text that is no option keeps
        // the current value.
        private T ReadOption<T>(string fieldName, T current, Func<string, T> convert)
        {
            // The field is fetched as a string and passed to the converter only when it has text.
            string s = (string)GetValue(fieldName, typeof(string));
            if (string.IsNullOrEmpty(s))
            {
                return current;
            }
            // Only a NullReferenceException from the converter becomes the fallback; any other
            // exception type passes out through ExchangeData to its caller.
            try
            {
                return convert(s);
            }
            catch (NullReferenceException)
            {
                return current;
            }
        }
    }
}
