/*
 * Holds one method channel's calibration settings and moves them between four forms: defaults from
 * Initialize, a copy of another instance, .NET binary serialization through GetObjectData and the
 * matching constructor, and the section text exchanged by ExchangeData. The section is named from
 * a zero-based channel index. An instance made for one channel keeps that name until
 * UpdateSectionName is called. Each path runs the base class step first and then handles the eight
 * calibration fields, so base data and calibration data stay in step.
 */
using System;
using System.Runtime.Serialization;

namespace RSTReader
{
    /// <summary>
    /// Calibration settings of one method channel: units, conversion factor and curve fitting.
    /// </summary>
    [Serializable]
    public class RSTMethodCalibration : RSTSection
    {
        private string m_strCalibrantUnits;
        private string m_strFinalUnits;
        private double m_dConversionFactor;
        private CurveFitting m_eCurveFittingMethod;
        private bool m_bCurveFittingLogrithmic;
        private bool m_bExcludeOutliersCalculations;
        private bool m_bIncludeOriginCalibrationPoint;
        private bool m_bRecallLatestCalibration;

        public string CalibrantUnits { get { return m_strCalibrantUnits; } set { m_strCalibrantUnits = value; } }
        public string FinalUnits { get { return m_strFinalUnits; } set { m_strFinalUnits = value; } }
        public double ConversionFactor { get { return m_dConversionFactor; } set { m_dConversionFactor = value; } }
        public CurveFitting CurveFittingMethod { get { return m_eCurveFittingMethod; } set { m_eCurveFittingMethod = value; } }
        public bool CurveFittingLogrithmic { get { return m_bCurveFittingLogrithmic; } set { m_bCurveFittingLogrithmic = value; } }
        public bool ExcludeOutliersCalculations { get { return m_bExcludeOutliersCalculations; } set { m_bExcludeOutliersCalculations = value; } }
        public bool IncludeOriginCalibrationPoint { get { return m_bIncludeOriginCalibrationPoint; } set { m_bIncludeOriginCalibrationPoint = value; } }
        public bool RecallLatestCalibration { get { return m_bRecallLatestCalibration; } set { m_bRecallLatestCalibration = value; } }

        /// <summary>
        /// Names the section from the channel index and sets every field to its default; the caller
        /// passes a zero-based index.
        /// </summary>
        public RSTMethodCalibration(int channelIndex)
            : base(GetSectionName(channelIndex))
        {
            Initialize();
        }

        /// <summary>
        /// Takes the source's section name and then copies through CopyFrom, so Initialize is not
        /// run and all eight calibration fields come from the source.
        /// </summary>
        public RSTMethodCalibration(RSTMethodCalibration src)
            : base(src.SectionName)
        {
            CopyFrom(src);
        }

        /// <summary>
        /// Reads back the keys written by GetObjectData; a key renamed on only one side makes
        /// SerializationInfo throw when that key is not found.
        /// </summary>
        public RSTMethodCalibration(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            CalibrantUnits = info.GetString("CalibrantUnits");
            FinalUnits = info.GetString("FinalUnits");
            ConversionFactor = info.GetDouble("ConversionFactor");
            // The enum is read through GetValue with its type because SerializationInfo has no
            // getter made for enums.
            CurveFittingMethod = (CurveFitting)info.GetValue("CurveFittingMethod", typeof(CurveFitting));
            CurveFittingLogrithmic = info.GetBoolean("CurveFittingLogrithmic");
            ExcludeOutliersCalculations = info.GetBoolean("ExcludeOutliersCalculations");
            IncludeOriginCalibrationPoint = info.GetBoolean("IncludeOriginCalibrationPoint");
            RecallLatestCalibration = info.GetBoolean("RecallLatestCalibration");
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            // Base values are added first under their own keys, so the base serialization
            // constructor can read them before this class reads its own.
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("CalibrantUnits", CalibrantUnits);
            sInfo.AddValue("FinalUnits", FinalUnits);
            sInfo.AddValue("ConversionFactor", ConversionFactor);
            sInfo.AddValue("CurveFittingMethod", CurveFittingMethod);
            sInfo.AddValue("CurveFittingLogrithmic", CurveFittingLogrithmic);
            sInfo.AddValue("ExcludeOutliersCalculations", ExcludeOutliersCalculations);
            sInfo.AddValue("IncludeOriginCalibrationPoint", IncludeOriginCalibrationPoint);
            sInfo.AddValue("RecallLatestCalibration", RecallLatestCalibration);
        }

        public static string GetSectionName(int channelIndex)
        {
            // The stored name is one-based: channel index 0 gives [Method.Channel_1.Calibration],
            // and index 2 gives [Method.Channel_3.Calibration].
            return "[Method.Channel_" + (channelIndex + 1).ToString() + ".Calibration]";
        }

        public void UpdateSectionName(int channelIndex)
        {
            // Call this after the channel moves to a new index, since the name given at
            // construction is not updated otherwise.
            SectionName = GetSectionName(channelIndex);
        }

        public override void Initialize()
        {
            base.Initialize();
            m_strCalibrantUnits = "";
            m_strFinalUnits = "";
            // The factor starts at 1.0 rather than 0, and curve fitting starts as first order with
            // every option switched off.
            m_dConversionFactor = 1.0;
            m_eCurveFittingMethod = CurveFitting.FirstOrder;
            m_bCurveFittingLogrithmic = false;
            m_bExcludeOutliersCalculations = false;
            m_bIncludeOriginCalibrationPoint = false;
            m_bRecallLatestCalibration = false;
        }

        public void CopyFrom(RSTMethodCalibration src)
        {
            base.CopyFrom(src);
            CalibrantUnits = src.CalibrantUnits;
            FinalUnits = src.FinalUnits;
            ConversionFactor = src.ConversionFactor;
            CurveFittingMethod = src.CurveFittingMethod;
            CurveFittingLogrithmic = src.CurveFittingLogrithmic;
            ExcludeOutliersCalculations = src.ExcludeOutliersCalculations;
            IncludeOriginCalibrationPoint = src.IncludeOriginCalibrationPoint;
            RecallLatestCalibration = src.RecallLatestCalibration;
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            // Each named property is exchanged in the given direction by the base helper;
            // CurveFittingMethod is left out of this list and handled below as text.
            ExchangeData(direction, "CalibrantUnits");
            ExchangeData(direction, "FinalUnits");
            ExchangeData(direction, "ConversionFactor");
            ExchangeData(direction, "CurveFittingLogrithmic");
            ExchangeData(direction, "ExcludeOutliersCalculations");
            ExchangeData(direction, "IncludeOriginCalibrationPoint");
            ExchangeData(direction, "RecallLatestCalibration");

            // The enumeration is written as its option text, like the peak settings do.
            if (direction == ExchangeDirection.ToRST)
            {
                // Writes the option text from Enums.ToString rather than the numeric value.
                SetValue("CurveFittingMethod", (object)Enums.ToString(CurveFittingMethod));
            }
            else
            {
                string s = (string)GetValue("CurveFittingMethod", typeof(string));
                // A missing value leaves the current method as it was, for example FirstOrder
                // after Initialize.
                if (s != null)
                {
                    CurveFittingMethod = Enums.ToCurveFitting(s);
                }
            }
        }
    }
}
