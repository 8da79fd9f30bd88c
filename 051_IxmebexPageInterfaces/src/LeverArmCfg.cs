/*
 * Keeps the program's lever-arm configurations in static collections and parses their values from
 * command replies. The numbered list gets its entries in three ways: LoadConfig loads them from
 * XML, CheckInitialisation fills in sixteen defaults when it has fewer than four, and Add and
 * FindLeverArmFromId grow it on demand; SetConfigList writes each entry's name and id back. A
 * separate dictionary, also built by CheckInitialisation, pairs an IMU-frame entry with a computed
 * entry for each specific LeverArms value. SetParams copies a CommandSet's parsed parameters into
 * one entry's offsets, angles and sensor settings, and the IsDifferent-based comparisons test
 * those against decimal values within 0.0001.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Helpers;
using static Ixmebex.PageInterfaces.LeverArmCfg;

namespace Ixmebex.PageInterfaces
{
    public class LeverArmCfg
    {
        /// <summary>
        /// Name of the child node that SetConfigList writes the entries under.
        /// </summary>
        public static string m_configListId = "LeverArmMap";
        /// <summary>
        /// Filled only by CheckInitialisation. GetLeverArmInUse and GetSpecificLeverArm index it
        /// directly, so they need that call first or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<LeverArms, (LeverArmCfg imu, LeverArmCfg lever)> s_specificLevers = new Dictionary<LeverArms, (LeverArmCfg imu, LeverArmCfg lever)>();
        private static readonly List<LeverArmCfg> s_leverArmList = new List<LeverArmCfg>();
        /// <summary>
        /// The eight keys that CheckInitialisation creates pairs for.
        /// </summary>
        private static readonly LeverArms[] s_specificLeverArms = new LeverArms[] { LeverArms.Default, LeverArms.Gps, LeverArms.Susbl, LeverArms.Pressure, LeverArms.Dvl, LeverArms.Lbl, LeverArms.Svs, LeverArms.Xpos };
        /// <summary>
        /// Returns the display strings of the entries at positions 0, 3 and 4. It returns an empty
        /// array when the list has four or fewer entries, so it only yields results once the
        /// defaults or a load of at least five entries are in place.
        /// </summary>
        public static object[] GetPublicRemotePoints()
        {
            List<object> l = new List<object>();
            if (s_leverArmList.Count > 4)
            {
                l.Add(s_leverArmList[0].ToString());
                l.Add(s_leverArmList[3].ToString());
                l.Add(s_leverArmList[4].ToString());
            }
            return l.ToArray();
        }
        /// <summary>
        /// Writes every list entry, in list order, as its own child under the LeverArmMap node.
        /// Only Name and Id are saved, so offsets, angles and sensor settings are not written.
        /// </summary>
        public static void SetConfigList(IXmlSave xs)
        {
            xs = xs.GetChild(m_configListId);
            foreach (var la in s_leverArmList)
            {
                la.SetConfig(xs);
            }
        }
        private static string m_configId = "LeverArm";
        /// <summary>
        /// Replaces the whole list with one entry per LeverArm element read from xl, in document
        /// order. An element missing Name or Id gets "Unused" or 0xFF.
        /// </summary>
        public static void LoadConfig(IXmlLoad xl)
        {
            s_leverArmList.Clear();
            var l = xl.GetArray(m_configId).Select(ln => new LeverArmCfg(ln));
            foreach (var la in l)
            {
                s_leverArmList.Add(la);
            }
        }
        public string Name { get; set; }

        public byte Id { get; }
        public bool ImuFrame { get; private set; }

        public bool Computed { get; private set; }
        /// <summary>
        /// Offsets for the X, Y and Z parameters at indices 0 to 2; the array itself is fixed and
        /// only its elements change.
        /// </summary>
        public double[] LeverArm { get; } = new double[3];
        /// <summary>
        /// Angles for the A, B and C parameters at indices 0 to 2.
        /// </summary>
        public double[] MountingAngle { get; } = new double[3];
        public double Offset { get; private set; }

        public double DvlScaleFactor { get; private set; }
        public double DvlLatency { get; private set; }
        public byte DvlMinimumBeams { get; private set; }

        /// <summary>
        /// The initial values on these properties stand until SetParams receives a parsable value
        /// for the matching parameter.
        /// </summary>
        public string DvlOpFormat { get; private set; } = "BINARY";

        public double DvlKalmanScaleFactorRms { get; private set; } = 0.005;
        public double DvlKalmanMountingAngleRms { get; private set; } = 0.5;
        public double DvlKalmanScaleFactorTc { get; private set; } = 300.0;
        public double DvlKalmanMountingAngleRmsTc { get; set; } = 300.0;

        public double SoundSpeed { get; private set; } = 1465;
        public string SvsType { get; private set; } = "";
        public double DvlBoost { get; private set; }
        public double Salinity { get; private set; }
        public double MinimumLblRange { get; private set; }
        public double MaximumLblRange { get; private set; }
        public double MaximumLblRangeRate { get; private set; }
        public double MaximumLblRangePredictionError { get; set; }
        public string TriggerPort { get; private set; } = "-";
        public bool IsSusblFilterTransponder { get; private set; }
        public uint SusblTransponderNumber { get; private set; } = 1;

        public double SusblHQuality { get; private set; }
        public bool SusblCheckHQuality { get; private set; }
        public double SusblVQuality { get; private set; }
        public bool SusblQualityMinimumEnabled { get; private set; }
        public bool SusblQualityMaximumEnabled { get; private set; }
        public double SusblLatency { get; private set; }
        public double SusblTimeSystemSdLimit { get; private set; } = 0.6;
        public TimeOfValiditySource SusblTimeOfValiditySource { get; private set; } = TimeOfValiditySource.UseTimeFromMessage;

        public double XposHorizontalQuality { get; private set; }
        public double XposVerticalQuality { get; private set; }
        public double InsAcousticScale { get; private set; } = 1.0;

        public int GpsQualityMax { get; private set; } = 5;
        public int GpsQualityMin { get; private set; } = 1;

        public double SusblQualityMinimum { get; private set; } = 1;
        public double SusblQualityMaximum { get; private set; } = 1;

        /// <summary>
        /// Used by LoadConfig; only the four identity fields come from XML, and every other
        /// property keeps its initializer.
        /// </summary>
        protected LeverArmCfg(IXmlLoad xl)
        {
            Name = xl.Load("Name", "Unused");
            Id = xl.Load("Id", (byte)0xFF);
            ImuFrame = xl.Load("ImuFrame", false);
            Computed = xl.Load("Computed", false);
        }
        private LeverArmCfg(byte nId, string sName, bool imu, bool computed)
        {
            Id = nId;
            Name = sName;
            ImuFrame = imu;
            Computed = computed;
        }

        /// <summary>
        /// Appends a new entry named Lever_{nId} without checking for an existing entry with the
        /// same id; lookups by id then return the first one.
        /// </summary>
        public static LeverArmCfg Add(byte nId)
        {
            var l = new LeverArmCfg(nId, $"Lever_{nId}", false, false);
            s_leverArmList.Add(l);
            return l;
        }
        /// <summary>
        /// Static, so every subscriber hears about changes to the one shared list. It is raised
        /// only when FireListChanged is called, not by Add, LoadConfig or LoadDefaults.
        /// </summary>
        private static event GenericPage.PropertyChangedHandler ListChangedEvent;
        public static void SubscribeToListChanged(GenericPage.PropertyChangedHandler ev) { ListChangedEvent += ev; }
        public static void UnsubscribeToListChanged(GenericPage.PropertyChangedHandler ev) { ListChangedEvent -= ev; }
        public static void FireListChanged() { ListChangedEvent?.Invoke(); }

        /// <summary>
        /// Writes one LeverArm child holding Name and Id, the same two keys the loading constructor
        /// reads back.
        /// </summary>
        public void SetConfig(IXmlSave xs)
        {
            xs = xs.GetChild(m_configId);
            xs.Save("Name", Name);
            xs.Save("Id", Id);
        }

        /// <summary>
        /// Id 0 shows as CRP and other ids as their number. An id equal to the RemotePointA or
        /// RemotePointB value takes that label instead. FindLeverArmFromString relies on this exact
        /// text.
        /// </summary>
        public override string ToString()
        {
            string n = Id == 0 ? "CRP" : (Id).ToString();
            if (Id == (byte)LeverArms.RemotePointA)
                n = "Remote Point A";
            else
            if (Id == (byte)LeverArms.RemotePointB)
                n = "Remote Point B";
            return n;
        }

        /// <summary>
        /// Only parameters present in the command set's list are visited, so a property changes
        /// only when its name appears there. ImuFrame is reset first from IsImu.
        /// </summary>
        public void SetParams(CommandSet cs)
        {
            ImuFrame = IsImu(cs);
            foreach (var p in cs.m_lsParams)
            {
                switch (p.m_sName)
                {
                    case "X":
                        LeverArm[0] = (float)Convert.ToDouble(p.Value);
                        break;
                    case "Y":
                        LeverArm[1] = (float)Convert.ToDouble(p.Value); break;
                    case "Z":
                        LeverArm[2] = (float)Convert.ToDouble(p.Value);
                        break;
                    case "A":
                        MountingAngle[0] = (float)Convert.ToDouble(p.Value); break;
                    case "B":
                        MountingAngle[1] = (float)Convert.ToDouble(p.Value); break;
                    case "C":
                        MountingAngle[2] = (float)Convert.ToDouble(p.Value); break;
                    case "Computed":
                        // Uses whether the group matched rather than its text, so any non-empty
                        // match marks the entry as computed and a missing group clears the flag.
                        Computed = p.m_bSet;
                        break;
                    case "Offset":
                        // The TryParse cases keep the previous value when the group was absent or
                        // not a number, unlike the plain string cases, which take null.
                        if (double.TryParse(p.Value, out var dOffset))
                            Offset = dOffset;
                        break;
                    case "Salinity":
                        if (double.TryParse(p.Value, out var dSalinity))
                            Salinity = dSalinity;
                        break;
                    case "SoundSpeed":
                        if (double.TryParse(p.Value, out var dSoundSpeed))
                            SoundSpeed = dSoundSpeed;
                        break;
                    case "SvsType":
                        // Takes the raw text, so an unmatched group sets null here, as it does for
                        // DvlOpFormat and TriggerPort.
                        SvsType = p.Value;
                        break;
                    case "DvlScaleFactor":
                        if (double.TryParse(p.Value, out var dDvlScaleFactor))
                            DvlScaleFactor = dDvlScaleFactor;
                        break;
                    case "DvlLatency":
                        if (double.TryParse(p.Value, out var dDvlLatency))
                            DvlLatency = dDvlLatency;
                        break;
                    case "DvlMinimumBeams":
                        if (byte.TryParse(p.Value, out var bDvlMinimumBeams))
                            DvlMinimumBeams = bDvlMinimumBeams;
                        break;

                        case "DvlKalmanScaleFactorRms":
                            if (double.TryParse(p.Value, out var dDvlKsfRms))
                                DvlKalmanScaleFactorRms = dDvlKsfRms;
                            break;
                        case "DvlKalmanMountingAngleRms":
                            if (double.TryParse(p.Value, out var dDvlKaaRms))
                                DvlKalmanMountingAngleRms = dDvlKaaRms;
                            break;
                        case "DvlKalmanScaleFactorTc":
                            if (double.TryParse(p.Value, out var dDvlKsfTc))
                                DvlKalmanScaleFactorTc = dDvlKsfTc;
                            break;
                        case "DvlKalmanMountingAngleRmsTc":
                            if (double.TryParse(p.Value, out var dDvlKaaTc))
                                DvlKalmanMountingAngleRmsTc = dDvlKaaTc;
                            break;

                    case "DvlBoost":
                        if (double.TryParse(p.Value, out var dDvlBoost))
                            DvlBoost = dDvlBoost;
                        break;
                    case "DvlOpFormat":
                        DvlOpFormat = p.Value;
                        break;
                    case "MinimumLblRange":
                        if (double.TryParse(p.Value, out var dMinLblRange))
                            MinimumLblRange = dMinLblRange;
                        break;
                    case "MaximumLblRange":
                        if (double.TryParse(p.Value, out var dMaxLblRange))
                            MaximumLblRange = dMaxLblRange;
                        break;
                    case "MaximumLblRangeRate":
                        if (double.TryParse(p.Value, out var dMaxLblRangeRate))
                            MaximumLblRangeRate = dMaxLblRangeRate;
                        break;
                    case "MaximumLblRangePredictionError":
                        if (double.TryParse(p.Value, out var dMaxLblRangePredictionError))
                            MaximumLblRangePredictionError = dMaxLblRangePredictionError;
                        break;

                    case "TriggerPort":
                        TriggerPort = p.Value;
                        break;
                    case "IsSusblFilterTransponder":
                        // Exactly "1" gives true; "0", any other text or an unmatched group gives
                        // false. The two SusblQuality enabled flags follow the same rule.
                        IsSusblFilterTransponder = p.Value == "1";
                        break;
                    case "SusblTransponderNumber":
                        if (uint.TryParse(p.Value, out var nSusblTransponderNumber))
                            SusblTransponderNumber = nSusblTransponderNumber;
                        break;
                    case "SusblHQuality":
                        if (double.TryParse(p.Value, out var dSusblHQuality))
                        {
                            SusblHQuality = dSusblHQuality;
                            // Quality checking follows the value: "0.5" enables it, while "0" or a
                            // negative value disables it.
                            SusblCheckHQuality = SusblHQuality > 0;
                        }
                        break;
                    case "SusblVQuality":
                        if (double.TryParse(p.Value, out var dSusblVQuality))
                            SusblVQuality = dSusblVQuality;
                        break;
                    case "SusblTimeOfValiditySource":
                        // Compared upper-cased, so "ttag" and "toa" are accepted. Any other
                        // non-null text selects Auto, and an unmatched group keeps the previous
                        // source.
                        if (p.Value != null)
                            switch (p.Value.ToUpper())
                            {
                                case "TTAG":
                                    SusblTimeOfValiditySource = TimeOfValiditySource.UseTimeFromMessage;
                                    break;
                                case "TOA":
                                    SusblTimeOfValiditySource = TimeOfValiditySource.UseTimeOfArrival;
                                    break;
                                default:
                                    SusblTimeOfValiditySource = TimeOfValiditySource.Auto;
                                    break;
                            }
                        break;
                    case "SusblLatency":
                        if (double.TryParse(p.Value, out var dSusblLatency))
                            SusblLatency = dSusblLatency;
                        break;
                    case "SusblTimeSystemSdLimit":
                        if (double.TryParse(p.Value, out var dSusblSDLimit))
                            SusblTimeSystemSdLimit = dSusblSDLimit;
                        break;

                    case "XposHorizontalQuality":
                        if (double.TryParse(p.Value, out var dXposHorizontalQuality))
                            XposHorizontalQuality = dXposHorizontalQuality;
                        break;
                    case "XposVerticalQuality":
                        if (double.TryParse(p.Value, out var dXposVerticalQuality))
                            XposVerticalQuality = dXposVerticalQuality;
                        break;
                    case "GpsQualityMin":
                        if (int.TryParse(p.Value, out var nGpsQMin))
                            GpsQualityMin = nGpsQMin;
                        break;
                    case "GpsQualityMax":
                        if (int.TryParse(p.Value, out var nGpsQMax))
                            GpsQualityMax = nGpsQMax;
                        break;
                    case "SusblQualityMinimum":
                        if (double.TryParse(p.Value, out var dSusblQMin))
                            SusblQualityMinimum = dSusblQMin;
                        break;
                    case "SusblQualityMinimumEnabled":
                        SusblQualityMinimumEnabled = p.Value == "1";
                        break;
                    case "SusblQualityMaximum":
                        if (double.TryParse(p.Value, out var dSusblQMax))
                            SusblQualityMaximum = dSusblQMax;
                        break;
                    case "SusblQualityMaximumEnabled":
                        SusblQualityMaximumEnabled = p.Value == "1";
                        break;
                    case "InsAcousticScale":
                        if (double.TryParse(p.Value,out var dInsAcousticScale))
                            InsAcousticScale = dInsAcousticScale;
                        break;
                }
            }
        }
        /// <summary>
        /// True when any of the six offsets or angles is more than 0.0001 away from zero.
        /// </summary>
        public bool IsSet() { return (IsDifferent(LeverArm[0], 0) || IsDifferent(LeverArm[1], 0) || IsDifferent(LeverArm[2], 0)) ||
IsDifferent(MountingAngle[0], 0) || IsDifferent(MountingAngle[1], 0) || IsDifferent(MountingAngle[2], 0); }
        /// <summary>
        /// The argument order puts the angles a, b, c before the offsets x, y, z. Returns true when
        /// any one of the six differs beyond the tolerance.
        /// </summary>
        public bool IsNotEqual(decimal a, decimal b, decimal c, decimal x, decimal y, decimal z)
        {
            return IsDifferent(LeverArm[0], x) || IsDifferent(LeverArm[1], y) || IsDifferent(LeverArm[2], z) ||
                   IsDifferent(MountingAngle[0], a) || IsDifferent(MountingAngle[1], b) || IsDifferent(MountingAngle[2], c);
        }
        /// <summary>
        /// Returns true when any offset differs, not when the offsets match; CompareMA does the
        /// same for the angles.
        /// </summary>
        public bool CompareLA(decimal x, decimal y, decimal z)
        {
            return (IsDifferent(LeverArm[0], x) || IsDifferent(LeverArm[1], y) || IsDifferent(LeverArm[2], z));
        }
        public bool CompareMA(decimal a, decimal b, decimal c)
        {
            return
                   (IsDifferent(MountingAngle[0], a) || IsDifferent(MountingAngle[1], b) || IsDifferent(MountingAngle[2], c));
        }
        /// <summary>
        /// Absolute difference after converting the decimal to double, with a 0.0001 tolerance. For
        /// example, 1.00005 against 1 gives 0.00005, which is not different, while 1.0002 gives
        /// 0.0002, which is.
        /// </summary>
        private static bool IsDifferent(double x1, decimal d1)
        {
            var e = x1 - Convert.ToDouble(d1);
            e = (e < 0.0) ? -e : e;
            return e > 0.0001;
        }



        #region statics
        /// <summary>
        /// Replaces the list with defaults when it holds fewer than four entries, then adds any
        /// missing pair for the specific arms. Existing pairs are kept, so repeated calls change
        /// nothing. Each new pair holds an IMU-frame, non-computed entry and a non-IMU, computed
        /// entry, both with Id 0 and named after the enum value. Neither entry is added to the
        /// numbered list.
        /// </summary>
        public static void CheckInitialisation()
        {
            if (s_leverArmList.Count < 4)
                LoadDefaults();
            if (s_specificLeverArms.Length > 0)
            {
                foreach (var la in s_specificLeverArms)
                {
                    var sName = $@"{la}";
                    if (!s_specificLevers.ContainsKey(la))
                        s_specificLevers.Add(la, (new LeverArmCfg(0, sName, true, false),
                                                 new LeverArmCfg(0, sName, false, true)));
                }
            }
        }

        /// <summary>
        /// Sixteen entries with ids 0 to 15, named Sid0 to Sid15.
        /// </summary>
        private static void LoadDefaults()
        {
            s_leverArmList.Clear();
            for (int i = 0; i < 16; ++i)
            {
                var n = new LeverArmCfg((byte)i, $@"Sid{i}", false, false);// This relates to 'Set Lever Arm' in Lodestar CLI
                s_leverArmList.Add(n);
            }
        }
        public static int LeverArmCount => s_leverArmList.Count;
        /// <summary>
        /// Builds a new array on each call, so later changes to the list do not alter an array
        /// already returned.
        /// </summary>
        public static object[] LeverArmArray => s_leverArmList.ToArray<object>();
        /// <summary>
        /// Matches against ToString, such as "CRP" for id 0 or "7" for id 7 when 7 is not a remote
        /// point id; returns null when nothing matches.
        /// </summary>
        public static LeverArmCfg FindLeverArmFromString(string sId)
        {
            return s_leverArmList.FirstOrDefault(t => t.ToString() == sId);
        }
        /// <summary>
        /// Returns the first entry with this id. When none exists and the id is below 64, a new
        /// entry is appended: 20 gives Lever_20. An id of 64 or more returns null.
        /// </summary>
        public static LeverArmCfg FindLeverArmFromId(byte nId)
        {
            var l = s_leverArmList.FirstOrDefault(t => t.Id == nId);
            if (l == null && nId < 64)
            {
                l = new LeverArmCfg(nId, $@"Lever_{nId}", false, false);
                s_leverArmList.Add(l);
            }
            return l;
        }

        /// <summary>
        /// Picks the IMU-frame entry of the pair unless its Computed flag is set, in which case the
        /// computed entry is returned. With pairs as CheckInitialisation creates them, the IMU
        /// entry is returned until something sets its Computed.
        /// </summary>
        public static LeverArmCfg GetLeverArmInUse(LeverArms arm)
        {
            var (imu, lever) = s_specificLevers[arm];
            return !imu.Computed ? imu : lever;
        }
        /// <summary>
        /// Passing true returns the IMU-frame half of the pair; false returns the computed half.
        /// </summary>
        public static LeverArmCfg GetSpecificLeverArm(LeverArms arm, bool imu)
        {
            return !imu ? s_specificLevers[arm].lever : s_specificLevers[arm].imu;
        }
        /// <summary>
        /// A command set without an ImuFrame parameter counts as IMU frame. With one, only the
        /// exact text "IMU" does, so "imu", an unmatched group or any other value gives false.
        /// </summary>
        public static bool IsImu(CommandSet cs)
        {
            var bRet = !cs.m_lsParams.Exists(p => p.m_sName == "ImuFrame");
            if (!bRet)
                bRet = cs.FindParam("ImuFrame") == "IMU";
            return bRet;
        }
        #endregion
    }
}
