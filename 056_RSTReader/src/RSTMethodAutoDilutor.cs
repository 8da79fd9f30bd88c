/*
 * Holds the auto-dilutor settings of the method section headed "[Method.AutoDilutor]": the chosen
 * sample and diluent syringe sizes, dilution and stock volumes for each cup, aspirate and dispense
 * speeds for each syringe, and numeric limits. Values arrive through Initialize defaults,
 * CopyFrom, the serialization constructor or ExchangeData, and leave through GetObjectData. The
 * flat per-size properties are the stored form. UpdateCupVolumeAndSyringeSpeedMap copies them into
 * two private dictionaries that DilutionVolume, StockVolume and the syringe speed properties read,
 * so it must run after those properties change. The syringe setters and every loading path keep
 * LeftSyringeRatio and RightSyringeRatio equal to the current syringe size divided by MaxSteps.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CommonUtils;


namespace RSTReader
{
    [Serializable()]
    public class RSTMethodAutoDilutor : RSTSection
    {
        public bool IsEnabled { get; set; }
        /// <summary>
        /// Used only as keys into CupVolumeSettings. A value outside these five, such as one cast
        /// from an arbitrary int, has no entry, so DilutionVolume and StockVolume throw
        /// KeyNotFoundException for it.
        /// </summary>
        public enum CupSize
        {
            Cup30ml = 30000,
            Cup12ml = 12000,
            Cup8ml = 8000,
            Cup4ml = 4000,
            Cup2ml = 2000
        }

        /// <summary>
        /// Unlike CupSize, these numeric values enter arithmetic: the syringe ratios and the
        /// dispense-speed maxima use (int) of the member directly, e.g. Syringe5000ul contributes
        /// 5000.
        /// </summary>
        public enum SyringeSize
        {
            Syringe10000ul = 10000,
            Syringe5000ul = 5000,
            Syringe1000ul = 1000,
            Syringe500ul = 500,
            Syringe250ul = 250
        }

        private SyringeSize m_sampleSyringe;
        private SyringeSize m_diluentSyringe;

        public SyringeSize SampleSyringe
        {
            get { return m_sampleSyringe; }
            // Setting a syringe immediately recomputes RightSyringeRatio from the current
            // MaxSteps; with the default 48000, Syringe1000ul gives 1000 / 48000 ≈ 0.0208. The
            // division is done in double, so a MaxSteps of 0 yields positive infinity instead of
            // throwing.
            set
            {
                m_sampleSyringe = value;
                RightSyringeRatio = (int)m_sampleSyringe / (double)MaxSteps;
            }
        }

        public SyringeSize DiluentSyringe
        {
            get { return m_diluentSyringe; }
            // Mirrors SampleSyringe but feeds LeftSyringeRatio; the default Syringe5000ul over
            // 48000 steps gives about 0.1042.
            set
            {
                m_diluentSyringe = value;
                LeftSyringeRatio = (int)m_diluentSyringe / (double)MaxSteps;
            }
        }
        
        
        /// <summary>
        /// Stored per-cup values. Changing any of these, or the STOK, aspirate or dispense groups,
        /// has no effect on the lookup methods until UpdateCupVolumeAndSyringeSpeedMap runs again.
        /// </summary>
        public int DilVolume30ml { get; set; }
        public int DilVolume12ml { get; set; }
        public int DilVolume8ml { get; set; }
        public int DilVolume4ml { get; set; }
        public int DilVolume2ml { get; set; }

        public int STOKVolume30ml { get; set; }
        public int STOKVolume12ml { get; set; }
        public int STOKVolume8ml { get; set; }
        public int STOKVolume4ml { get; set; }
        public int STOKVolume2ml { get; set; }

        public int AspirateSpeed10000ul { get; set; }
        public int AspirateSpeed5000ul { get; set; }
        public int AspirateSpeed1000ul { get; set; }
        public int AspirateSpeed500ul { get; set; }
        public int AspirateSpeed250ul { get; set; }

        public int DispenseSpeed10000ul { get; set; }
        public int DispenseSpeed5000ul { get; set; }
        public int DispenseSpeed1000ul { get; set; }
        public int DispenseSpeed500ul { get; set; }
        public int DispenseSpeed250ul { get; set; }

        /// <summary>
        /// Not serialized, exchanged or copied by CopyFrom, so each instance keeps its own value,
        /// which Initialize sets to 48000; both syringe ratios divide by it.
        /// </summary>
        public int MaxSteps { get; set; }
        public int MinSteps { get; set; }
        public int MaxSpeed { get; set; }
        public int MinSpeed { get; set; }
        /// <summary>
        /// Callers can overwrite these ratios through the public setters, but any later syringe
        /// change or load path recomputes them from syringe size and MaxSteps.
        /// </summary>
        public double LeftSyringeRatio { get; set; }
        public double RightSyringeRatio { get; set; }
        /// <summary>
        /// Reads the dictionary snapshot, not DilVolume*. It throws KeyNotFoundException if the map
        /// has not been built yet or if cupSize is not one of the five members.
        /// </summary>
        public int DilutionVolume(CupSize cupSize)
        {
            return CupVolumeSettings[cupSize].DilutionVolume;
        }

        public int StockVolume(CupSize cupSize)
        {
            return CupVolumeSettings[cupSize].StockVolume;
        }

        /// <summary>
        /// Looks up the speed pair for the syringe currently selected, so changing DiluentSyringe
        /// switches which speed is returned without rebuilding the map.
        /// </summary>
        public int DiluentSyringeAspirateSpeed
        {
            get { return SyringeSpeedSettings[DiluentSyringe].AspirateSpeed; }
        }

        public int DiluentSyringeDispenseSpeed
        {
            get { return SyringeSpeedSettings[DiluentSyringe].DispenseSpeed; }
        }

        public int SampleSyringeAspirateSpeed
        {
            get { return SyringeSpeedSettings[SampleSyringe].AspirateSpeed; }
        }

        public int SampleSyringeDispenseSpeed
        {
            get { return SyringeSpeedSettings[SampleSyringe].DispenseSpeed; }
        }

        /// <summary>
        /// Integer division of syringe size by its dispense speed, truncating toward zero; with
        /// defaults 5000 / 1000 = 5. A dispense speed of 0 throws DivideByZeroException.
        /// </summary>
        public int DiluentSyringeDispenseSpeedMax
        {
            get
            {
                return (int)DiluentSyringe / DiluentSyringeDispenseSpeed;
            }
        }

        /// <summary>
        /// With defaults 1000 / 500 = 2; as on the diluent side, a dispense speed of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public int SampleSyringeDispenseSpeedMax
        {
            get
            {
                return (int)SampleSyringe / SampleSyringeDispenseSpeed;
            }
        }


        /// <summary>
        /// These limits and factors are set only by Initialize or by external callers; no path in
        /// this class copies, serializes or exchanges them.
        /// </summary>
        public double DilutionVolumeMaxPercent { get; set; }
        public double DilutionVolumeMinPercent { get; set; }
        public double StockVolumeMaxPercent { get; set; }
        public double StockVolumeMinPercent { get; set; }
        public double SampleBestAccuracy { get; set; }
        public double SampleBetterAccuracy { get; set; }
        public double SampleWorseAccuracy { get; set; }
        public double DefaultDilFactor { get; set; }
        public double DilFactorMin { get; set; }
        public double DilFactorMax { get; set; }
        public int DefaultLowSampleTolerance { get; set; }
        public int MaxOverRangeDilutionsPerTray { get; set; }

        public bool PrimeAtStart { get; set; }

        public int DilutionAbortCleanupTime { get; set; }

        /// <summary>
        /// Rebuilt wholesale by UpdateCupVolumeAndSyringeSpeedMap. It is empty until the first
        /// call, so any lookup before that throws.
        /// </summary>
        private Dictionary<CupSize, CupVolume> CupVolumeSettings = new Dictionary<CupSize, CupVolume>();

        private class CupVolume
        {
            public int DilutionVolume { get; set; }
            public int StockVolume { get; set; }
        }

        /// <summary>
        /// Same lifecycle as CupVolumeSettings, keyed by syringe size and read through the
        /// currently selected SampleSyringe or DiluentSyringe.
        /// </summary>
        private Dictionary<SyringeSize, SyringeSpeed> SyringeSpeedSettings = 
            new Dictionary<SyringeSize, SyringeSpeed>();

        private class SyringeSpeed
        {
            public int AspirateSpeed { get; set; }
            public int DispenseSpeed {get; set; }
        }

        #region RSTMethodAutoDilutor
        /// <summary>
        /// Passes the section header to the base. This body assigns no properties; the usable
        /// defaults come from Initialize.
        /// </summary>
        public RSTMethodAutoDilutor()
            : base("[Method.AutoDilutor]")
        {
        }
        #endregion

        #region RSTMethodAutoDilutor - CONSTRUCTOR FOR RSTSampleType
        public RSTMethodAutoDilutor(RSTMethodAutoDilutor src)
            : base("[Method.AutoDilutor]")
        {
        }
        #endregion

        #region CopyFrom
        // Generally generated code from RSTWriter.  This copies the property values
        // from one object instance to another.
        public void CopyFrom(RSTMethodAutoDilutor copyFrom)
        {
            // A null source leaves this instance untouched, base-class state included.
            if (copyFrom == null)
            {
                return;
            }

            base.CopyFrom(copyFrom);

            IsEnabled = copyFrom.IsEnabled;

            // The syringe setters refresh the ratios here, but they use this instance's MaxSteps,
            // not the source's.
            SampleSyringe = copyFrom.SampleSyringe;
            DiluentSyringe = copyFrom.DiluentSyringe;

            DilVolume30ml = copyFrom.DilVolume30ml;
            DilVolume12ml = copyFrom.DilVolume12ml;
            DilVolume8ml = copyFrom.DilVolume8ml;
            DilVolume4ml = copyFrom.DilVolume4ml;
            DilVolume2ml = copyFrom.DilVolume2ml;

            STOKVolume30ml = copyFrom.STOKVolume30ml;
            STOKVolume12ml = copyFrom.STOKVolume12ml;
            STOKVolume8ml = copyFrom.STOKVolume8ml;
            STOKVolume4ml = copyFrom.STOKVolume4ml;
            STOKVolume2ml = copyFrom.STOKVolume2ml;

            AspirateSpeed10000ul = copyFrom.AspirateSpeed10000ul;
            AspirateSpeed5000ul = copyFrom.AspirateSpeed5000ul;
            AspirateSpeed1000ul = copyFrom.AspirateSpeed1000ul;
            AspirateSpeed500ul = copyFrom.AspirateSpeed500ul;
            AspirateSpeed250ul = copyFrom.AspirateSpeed250ul;

            DispenseSpeed10000ul = copyFrom.DispenseSpeed10000ul;
            DispenseSpeed5000ul = copyFrom.DispenseSpeed5000ul;
            DispenseSpeed1000ul = copyFrom.DispenseSpeed1000ul;
            DispenseSpeed500ul = copyFrom.DispenseSpeed500ul;
            DispenseSpeed250ul = copyFrom.DispenseSpeed250ul;

            PrimeAtStart = copyFrom.PrimeAtStart;
            DilutionAbortCleanupTime = copyFrom.DilutionAbortCleanupTime;
            MaxOverRangeDilutionsPerTray = copyFrom.MaxOverRangeDilutionsPerTray;
            // Recomputed after every copied value is in place; MaxSteps and the other uncopied
            // limits keep this instance's own values.
            LeftSyringeRatio = (int)DiluentSyringe / (double)MaxSteps;
            RightSyringeRatio = (int)SampleSyringe / (double) MaxSteps;
            // Rebuilds the lookup maps so DilutionVolume, StockVolume and the speed properties
            // reflect the copied per-size values rather than an older snapshot.
            UpdateCupVolumeAndSyringeSpeedMap();
        }
        #endregion

        #region RSTMethodAutoDilutor - Constructor (2)
        // Public Constructor that is needed to support serialization.  Generally, this will
        // be executed remotely from the application that is setting the property values
        // in this class (e.g., RSTWriter).  When such properties are set, the .NET WFC client
        // "serializes" the data up to the server (e.g., RSTReader).  The .NET runtime on the 
        // server instantiates a copy of this class on the server and sets its values to the
        // values serialized from the client.
        public RSTMethodAutoDilutor(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            // A null info skips reading, but the ratios are still recomputed and the maps rebuilt
            // below.
            if (null != info)
            {
                // Process each property value in the incoming serialized data
                foreach (SerializationEntry SE in info)
                {
                    // Based upon the name of the incoming property name, assign the
                    // incoming property value to the corresponding (this) object's variable.
                    switch (SE.Name)
                    {
						// Entries are matched by name, not by position. A name with no case here
						// is skipped because the switch has no default. A property with no entry
						// keeps whatever value it had after the base constructor.
						case "IsEnabled"                  : IsEnabled                    =            (bool) SE.Value; break;

                        // These setters compute a ratio from MaxSteps as it stands at this moment;
                        // the recomputation after the loop overwrites it.
                        case "SampleSyringe"              : SampleSyringe                =  (SyringeSize) SE.Value; break;
                        case "DiluentSyringe"             : DiluentSyringe               =  (SyringeSize) SE.Value; break;

                        case "DilVolume30ml"              : DilVolume30ml                =             (int) SE.Value; break;
                        case "DilVolume12ml"              : DilVolume12ml                =             (int) SE.Value; break;
                        case "DilVolume8ml"               : DilVolume8ml                 =             (int) SE.Value; break;
                        case "DilVolume4ml"               : DilVolume4ml                 =             (int) SE.Value; break;
                        case "DilVolume2ml"               : DilVolume2ml                 =             (int) SE.Value; break;
                                                          
                        case "STOKVolume30ml"             : STOKVolume30ml               =             (int) SE.Value; break;
                        case "STOKVolume12ml"             : STOKVolume12ml               =             (int) SE.Value; break;
                        case "STOKVolume8ml"              : STOKVolume8ml                =             (int) SE.Value; break;
                        case "STOKVolume4ml"              : STOKVolume4ml                =             (int) SE.Value; break;
                        case "STOKVolume2ml"              : STOKVolume2ml                =             (int) SE.Value; break;
                                                          
                        case "AspirateSpeed10000ul"       : AspirateSpeed10000ul         =             (int) SE.Value; break;
                        case "AspirateSpeed5000ul"        : AspirateSpeed5000ul          =             (int) SE.Value; break;
                        case "AspirateSpeed1000ul"        : AspirateSpeed1000ul          =             (int) SE.Value; break;
                        case "AspirateSpeed500ul"         : AspirateSpeed500ul           =             (int) SE.Value; break;
                        case "AspirateSpeed250ul"         : AspirateSpeed250ul           =             (int) SE.Value; break;
                                                          
                        case "DispenseSpeed10000ul"       : DispenseSpeed10000ul         =             (int) SE.Value; break;
                        case "DispenseSpeed5000ul"        : DispenseSpeed5000ul          =             (int) SE.Value; break;
                        case "DispenseSpeed1000ul"        : DispenseSpeed1000ul          =             (int) SE.Value; break;
                        case "DispenseSpeed500ul"         : DispenseSpeed500ul           =             (int) SE.Value; break;
                        case "DispenseSpeed250ul"         : DispenseSpeed250ul           =             (int) SE.Value; break;

                        case "PrimeAtStart"               : PrimeAtStart                 =             (bool) SE.Value; break;
                        case "DilutionAbortCleanupTime"   : DilutionAbortCleanupTime     =             (int) SE.Value; break;
                        case "MaxOverRangeDilutionsPerTray"     : MaxOverRangeDilutionsPerTray = (int) SE.Value; break;
                    }
                }
            }


            // Done after the loop so the ratios reflect the final syringe values, whatever order
            // the entries arrived in. MaxSteps is not among the entries, so it holds the value it
            // had after the base constructor.
            LeftSyringeRatio = (int)DiluentSyringe / (double)MaxSteps;
            RightSyringeRatio = (int)SampleSyringe / (double) MaxSteps;
            // Without this call the lookup dictionaries would stay empty and every volume or speed
            // lookup would throw.
            UpdateCupVolumeAndSyringeSpeedMap();
        }
        #endregion

        /// <summary>
        /// Each CupVolume and SyringeSpeed gets the int values as they are at call time; for
        /// example, after Initialize the Cup4ml entry holds 3500 dilution and 3500 stock.
        /// </summary>
        public void UpdateCupVolumeAndSyringeSpeedMap()
        {
            // Clearing first is required because Dictionary.Add throws ArgumentException on a
            // duplicate key, so a second call would otherwise fail.
            CupVolumeSettings.Clear();
            SyringeSpeedSettings.Clear();

            CupVolumeSettings.Add(CupSize.Cup30ml, new CupVolume {DilutionVolume = DilVolume30ml, StockVolume = STOKVolume30ml});
            CupVolumeSettings.Add(CupSize.Cup12ml, new CupVolume {DilutionVolume = DilVolume12ml, StockVolume = STOKVolume12ml});
            CupVolumeSettings.Add(CupSize.Cup8ml, new CupVolume {DilutionVolume = DilVolume8ml, StockVolume = STOKVolume8ml});
            CupVolumeSettings.Add(CupSize.Cup4ml, new CupVolume {DilutionVolume = DilVolume4ml, StockVolume = STOKVolume4ml});
            CupVolumeSettings.Add(CupSize.Cup2ml, new CupVolume {DilutionVolume = DilVolume2ml, StockVolume = STOKVolume2ml});

            SyringeSpeedSettings.Add(SyringeSize.Syringe10000ul, new SyringeSpeed { AspirateSpeed = AspirateSpeed10000ul, DispenseSpeed = DispenseSpeed10000ul });
            SyringeSpeedSettings.Add(SyringeSize.Syringe5000ul, new SyringeSpeed { AspirateSpeed = AspirateSpeed5000ul, DispenseSpeed = DispenseSpeed5000ul });
            SyringeSpeedSettings.Add(SyringeSize.Syringe1000ul, new SyringeSpeed { AspirateSpeed = AspirateSpeed1000ul, DispenseSpeed = DispenseSpeed1000ul });
            SyringeSpeedSettings.Add(SyringeSize.Syringe500ul, new SyringeSpeed { AspirateSpeed = AspirateSpeed500ul, DispenseSpeed = DispenseSpeed500ul });
            SyringeSpeedSettings.Add(SyringeSize.Syringe250ul, new SyringeSpeed { AspirateSpeed = AspirateSpeed250ul, DispenseSpeed = DispenseSpeed250ul });
        }

        #region GetObjectData
        // Generally generated code for interfacing with .NET serialization.
        // This is most likely used by the .NET runtime. 
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            // Base entries are written into the same SerializationInfo; on reading, any of them
            // whose name has no case in the constructor's switch is ignored there.
            base.GetObjectData(sInfo, SC);

            if (null != sInfo)
            {
                // Each name written here must match a case label in the serialization constructor
                // exactly, or the value is written but never read back.
                sInfo.AddValue("IsEnabled", IsEnabled);

                sInfo.AddValue("SampleSyringe", SampleSyringe);
                sInfo.AddValue("DiluentSyringe", DiluentSyringe);

                sInfo.AddValue("DilVolume30ml", DilVolume30ml);
                sInfo.AddValue("DilVolume12ml", DilVolume12ml);
                sInfo.AddValue("DilVolume8ml", DilVolume8ml);
                sInfo.AddValue("DilVolume4ml", DilVolume4ml);
                sInfo.AddValue("DilVolume2ml", DilVolume2ml);

                sInfo.AddValue("STOKVolume30ml", STOKVolume30ml);
                sInfo.AddValue("STOKVolume12ml", STOKVolume12ml);
                sInfo.AddValue("STOKVolume8ml", STOKVolume8ml);
                sInfo.AddValue("STOKVolume4ml", STOKVolume4ml);
                sInfo.AddValue("STOKVolume2ml", STOKVolume2ml);

                sInfo.AddValue("AspirateSpeed10000ul", AspirateSpeed10000ul);
                sInfo.AddValue("AspirateSpeed5000ul", AspirateSpeed5000ul);
                sInfo.AddValue("AspirateSpeed1000ul", AspirateSpeed1000ul);
                sInfo.AddValue("AspirateSpeed500ul", AspirateSpeed500ul);
                sInfo.AddValue("AspirateSpeed250ul", AspirateSpeed250ul);

                sInfo.AddValue("DispenseSpeed10000ul", DispenseSpeed10000ul);
                sInfo.AddValue("DispenseSpeed5000ul", DispenseSpeed5000ul);
                sInfo.AddValue("DispenseSpeed1000ul", DispenseSpeed1000ul);
                sInfo.AddValue("DispenseSpeed500ul", DispenseSpeed500ul);
                sInfo.AddValue("DispenseSpeed250ul", DispenseSpeed250ul);

                sInfo.AddValue("PrimeAtStart", PrimeAtStart);
                sInfo.AddValue("DilutionAbortCleanupTime", DilutionAbortCleanupTime);
                sInfo.AddValue("MaxOverRangeDilutionsPerTray", MaxOverRangeDilutionsPerTray);
            }
        }
        #endregion
        #region ExchangeData
        // Generally generated code to support communications through .NET remoting technology
        // (actually, calls via WFC).
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            // Names the same properties as GetObjectData and CopyFrom. MaxSteps, MinSteps, the
            // speed limits, the percentages, the accuracy values, the dilution factors and
            // DefaultLowSampleTolerance appear in none of the three.
            ExchangeData(direction, "IsEnabled");

            ExchangeData(direction, "SampleSyringe");
            ExchangeData(direction, "DiluentSyringe");

            ExchangeData(direction, "DilVolume30ml");
            ExchangeData(direction, "DilVolume12ml");
            ExchangeData(direction, "DilVolume8ml");
            ExchangeData(direction, "DilVolume4ml");
            ExchangeData(direction, "DilVolume2ml");

            ExchangeData(direction, "STOKVolume30ml");
            ExchangeData(direction, "STOKVolume12ml");
            ExchangeData(direction, "STOKVolume8ml");
            ExchangeData(direction, "STOKVolume4ml");
            ExchangeData(direction, "STOKVolume2ml");

            ExchangeData(direction, "AspirateSpeed10000ul");
            ExchangeData(direction, "AspirateSpeed5000ul");
            ExchangeData(direction, "AspirateSpeed1000ul");
            ExchangeData(direction, "AspirateSpeed500ul");
            ExchangeData(direction, "AspirateSpeed250ul");

            ExchangeData(direction, "DispenseSpeed10000ul");
            ExchangeData(direction, "DispenseSpeed5000ul");
            ExchangeData(direction, "DispenseSpeed1000ul");
            ExchangeData(direction, "DispenseSpeed500ul");
            ExchangeData(direction, "DispenseSpeed250ul");

            ExchangeData(direction, "PrimeAtStart");
            ExchangeData(direction, "DilutionAbortCleanupTime");
            ExchangeData(direction, "MaxOverRangeDilutionsPerTray");
        }
        #endregion
        #region Initialize

        public override void Initialize()
        {
            base.Initialize();

            IsEnabled = false;
            

            // The syringes are set before MaxSteps, so their setters compute ratios from the
            // earlier MaxSteps value; the explicit recomputation after MaxSteps corrects that.
            SampleSyringe = SyringeSize.Syringe1000ul;
            DiluentSyringe = SyringeSize.Syringe5000ul;

            // The dilution and stock defaults are identical for each cup; e.g. the 30ml cup gets
            // 25000 for both.
            DilVolume30ml = 25000;
            DilVolume12ml = 10000;
            DilVolume8ml = 7200;
            DilVolume4ml = 3500;
            DilVolume2ml = 1500;

            STOKVolume30ml = 25000;
            STOKVolume12ml = 10000;
            STOKVolume8ml = 7200;
            STOKVolume4ml = 3500;
            STOKVolume2ml = 1500;

            AspirateSpeed10000ul = 1000;
            AspirateSpeed5000ul = 1250;
            AspirateSpeed1000ul = 100;
            AspirateSpeed500ul = 125;
            AspirateSpeed250ul = 125;

            DispenseSpeed10000ul = 714;
            DispenseSpeed5000ul = 1000;
            DispenseSpeed1000ul = 500;
            DispenseSpeed500ul = 250;
            DispenseSpeed250ul = 125;



            MaxSteps = 48000;
            MinSteps = 0;

            MaxSpeed = 2;
            MinSpeed = 3692;
            
            // Yields 5000 / 48000 ≈ 0.1042 for the left (diluent) ratio and 1000 / 48000 ≈ 0.0208
            // for the right (sample) ratio.
            LeftSyringeRatio = (int)DiluentSyringe/(double)MaxSteps;
            RightSyringeRatio = (int)SampleSyringe/(double) MaxSteps;

            DilutionVolumeMaxPercent = 0.9;
            DilutionVolumeMinPercent = 0.1;
            StockVolumeMaxPercent = 0.95;
            StockVolumeMinPercent = 0.5;

            SampleBestAccuracy = 5.0;
            SampleBetterAccuracy = 9.0;
            SampleWorseAccuracy = 14.0;

            DefaultDilFactor = 10.0;
            DilFactorMin = 1.5;
            // double.MaxValue leaves the dilution factor with no practical upper bound.
            DilFactorMax = double.MaxValue;

            DefaultLowSampleTolerance = 300;

            PrimeAtStart = false;
            DilutionAbortCleanupTime = 30;
            MaxOverRangeDilutionsPerTray = 5;

            // Runs last so the maps take a snapshot of the defaults just assigned.
            UpdateCupVolumeAndSyringeSpeedMap();
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool Disposing)
        {
            // This class adds nothing to release in either case, so all cleanup is left to the
            // base.
            if (!IsDisposed)
            {
            }
            base.Dispose(Disposing);
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Passes false, the dispose-pattern signal that the call comes from finalization rather
        /// than from an explicit Dispose.
        /// </summary>
        ~RSTMethodAutoDilutor()
        {
            Dispose(false);
        }
        #endregion

        
    }

}
