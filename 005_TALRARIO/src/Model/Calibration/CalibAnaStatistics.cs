using System;
using System.Runtime.Serialization;
using RSTReader;

namespace TALRARIO.Model.Calibration
{
    /// <summary>
    /// Calibration Analysis Statistics Data Container
    /// </summary>
    [Serializable]
    public class CalibAnaStatistics : CommonUtils.OIC3700Data
    {
        /// <summary>
        /// Overwritten to 0 by Initialize in the main constructor, so -1 is seen only before
        /// initialisation.
        /// </summary>
        private int m_nChannelIndex = -1;
        private MeasurePeakBy m_measurePeakBy;
        /// <summary>
        /// Array sizes carry the R2 slot last. Linear 3 gives R2 at index 2, second order 4 gives
        /// index 3, third order 5 gives index 4. GetR2 depends on these positions.
        /// </summary>
        private double[] m_dLinearCoeffs = new double[3];
        private double[] m_dWeightedCoeffs = new double[3];
        private double[] m_dSecondOrderCoeffs = new double[4];
        private double[] m_dThirdOrderCoeffs = new double[5];
        private double m_RF;
        private double m_offset;
        private double m_offsetMass;
        private double m_HLC_Avg;
        private double m_LHC_Avg;

        /// <summary>
        /// Channel Index Retriever / Modifier
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                return this.m_nChannelIndex;
            }
            set
            {
                this.m_nChannelIndex = value;
            }
        }
        /// <summary>
        /// Measure Peak By Retriever / Modifier
        /// </summary>
        public MeasurePeakBy MeasurePeakBy
        {
            get
            {
                return m_measurePeakBy;
            }
            set
            {
                m_measurePeakBy = value;
            }
        }
        /// <summary>
        /// Response Factor Retriever / Modifier; Calculated Value
        /// </summary>
        public double RF
        {
            get
            {
                return m_RF;
            }
            set
            {
                m_RF = value;
            }
        }
        /// <summary>
        /// Offset Retriever / Modifier; Calculated Value
        /// </summary>
        public double Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                m_offset = value;
            }
        }
        /// <summary>
        /// Offset Mass Retrieve / Modifier; Calculated Value
        /// </summary>
        public double OffsetMass
        {
            get
            {
                return m_offsetMass;
            }
            set
            {
                m_offsetMass = value;
            }
        }
        /// <summary>
        /// Linear Coefficients Retriever / Modifier; Calculated Values; (0:RF; 1:Offset; 2:R2)
        /// </summary>
        public double[] LinearCoeffs
        {
            get
            {
                return m_dLinearCoeffs;
            }
            set
            {
                // The setter keeps the caller's array by reference and does no length check, so a
                // shorter array makes GetR2 return 0.
                m_dLinearCoeffs = value;
            }
        }
        /// <summary>
        /// Weighted Coefficients Retriever / Modifier; Calculated Values; (0:Slope; 1:Offset; 2:R2)
        /// </summary>
        public double[] WeightedCoeffs
        {
            get
            {
                return m_dWeightedCoeffs;
            }
            set
            {
                m_dWeightedCoeffs = value;
            }
        }
        /// <summary>
        /// Second Order Coefficients Retrieve / Modifier; Calculated Values; (0:RF; 1:Offset_X; 2:Offset; 3:R2)
        /// </summary>
        public double[] SecondOrderCoeffs
        {
            get
            {
                return m_dSecondOrderCoeffs;
            }
            set
            {
                m_dSecondOrderCoeffs = value;
            }
        }
        /// <summary>
        /// Third Order Coefficient Retriever / Modifier(0:RF; 1:Offset_x; 2:Offset_y; 3:Offset; 4:R2)
        /// </summary>
        public double[] ThirdOrderCoeffs
        {
            get
            {
                return m_dThirdOrderCoeffs;
            }
            set
            {
                m_dThirdOrderCoeffs = value;
            }
        }
        /// <summary>
        /// High Composition Avg; Calculated Value
        /// </summary>
        public double HLC_Avg
        {
            get
            {
                return m_HLC_Avg;
            }
            set
            {
                m_HLC_Avg = value;
            }
        }
        /// <summary>
        /// Low Composition Avg; Calculated Value
        /// </summary>
        public double LHC_Avg
        {
            get
            {
                return m_LHC_Avg;
            }
            set
            {
                m_LHC_Avg = value;
            }
        }
        /// <summary>
        /// Relative Standard Error Percentage; Calculated Value
        /// </summary>
        public string RSEPercentage
        {
            // Not reset in Initialize, not copied by CopyFrom, and not serialized, so it is lost
            // on save, load and copy.
            get;
            set;
        }
        /// <summary>
        /// Calibration Statistics Constructor
        /// </summary>
        /// <param name="measurePeakBy">Measure Peak By Mode</param>
        public CalibAnaStatistics(MeasurePeakBy measurePeakBy)
        {
            Initialize();
            MeasurePeakBy = measurePeakBy;
        }
        /// <summary>
        /// Calibration Statistics Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public CalibAnaStatistics(CalibAnaStatistics src)
        {
            // The field initialisers have already made the arrays, so Copy fills fixed-size arrays
            // instead of taking src's references.
            CopyFrom(src);
        }
        /// <summary>
        /// Calibration Statistics Destructor
        /// </summary>
        ~CalibAnaStatistics()
        {
            Dispose(false);
        }
        /// <summary>
        /// Initialize Calibration Statistics Class Members
        /// </summary>
        public override void Initialize()
        {
            // Sets the channel index to 0 and not -1. MeasurePeakBy is not reset here and is set
            // by the constructor after this call.
            this.ChannelIndex   = 0;
            this.RF         = 0;
            this.Offset     = 0;
            this.OffsetMass = 0;
            Initialize(m_dLinearCoeffs);
            Initialize(m_dSecondOrderCoeffs);
            Initialize(m_dThirdOrderCoeffs);
            Initialize(m_dWeightedCoeffs);
            this.HLC_Avg = 0;
            this.LHC_Avg = 0;
        }
        /// <summary>
        /// Initialize Generic Double Array to 0s
        /// </summary>
        /// <param name="array">Double Array</param>
        private static void Initialize(double[] array)
        {
            for (int a = 0; a < array.Length; a++)
            {
                array[a] = 0;
            }
        }
        /// <summary>
        /// Copy Generic Double Arrays
        /// </summary>
        /// <param name="dest">Destination Array</param>
        /// <param name="src">Source Array</param>
        private static void Copy(ref double[] dest, double[] src)
        {
            // Copies only the overlap of the two lengths. For example, a 2-element source into a
            // 3-element destination leaves index 2, the R2 slot, unchanged.
            for (int a = 0; a < src.Length && a < dest.Length; a++)
            {
                dest[a] = src[a];
            }
        }
        /// <summary>
        /// Copy from Source Calibration Statistics
        /// </summary>
        /// <param name="src">Source Calibration Statistics</param>
        public void CopyFrom(CalibAnaStatistics src)
        {
            this.ChannelIndex   = src.ChannelIndex;
            this.MeasurePeakBy  = src.MeasurePeakBy;
            this.RF             = src.RF;
            this.Offset         = src.Offset;
            this.OffsetMass     = src.OffsetMass;
            Copy(ref m_dLinearCoeffs, src.LinearCoeffs);
            Copy(ref m_dWeightedCoeffs, src.WeightedCoeffs);
            Copy(ref m_dSecondOrderCoeffs, src.SecondOrderCoeffs);
            Copy(ref m_dThirdOrderCoeffs, src.ThirdOrderCoeffs);
            this.HLC_Avg = src.HLC_Avg;
            this.LHC_Avg = src.LHC_Avg;
        }
        #region ISerializable interface implementation
        /// <summary>
        /// Serialization Constructor
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="ctxt">Streaming Context</param>
        public CalibAnaStatistics(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            // The channel index is stored under the key "SeqRowId". Renaming the key would break
            // reading files already written with it.
            this.ChannelIndex     = (int)info.GetValue("SeqRowId", typeof(int));
            this.MeasurePeakBy  = (MeasurePeakBy)info.GetValue("MeasurePeakBy", typeof(MeasurePeakBy));
            this.RF             = (double)info.GetValue("RF", typeof(double));
            this.Offset         = (double)info.GetValue("Offset", typeof(double));
            this.OffsetMass     = (double)info.GetValue("OffsetMass", typeof(double));
            // Deserialized arrays replace the fixed-size ones, so their lengths are whatever was
            // saved.
            this.LinearCoeffs   = (double[])info.GetValue("LinearCoeffs", typeof(double[]));
            this.WeightedCoeffs = (double[])info.GetValue("WeightedCoeffs", typeof(double[]));
            this.SecondOrderCoeffs = (double[])info.GetValue("SecondOrderCoeffs", typeof(double[]));
            this.ThirdOrderCoeffs = (double[])info.GetValue("ThirdOrderCoeffs", typeof(double[]));
            this.HLC_Avg = (double)info.GetValue("HLC_Avg", typeof(double));
            this.LHC_Avg = (double)info.GetValue("LHC_Avg", typeof(double));
        }
        #endregion ISerializable interface implementation
        /// <summary>
        /// Dispose; Clear Double Arrays
        /// </summary>
        /// <param name="Disposing">Disposing or Finalizing</param>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (m_dLinearCoeffs != null)
                    {
                        // Clears the arrays in place, so any holder of the array from the getter
                        // also sees zeros.
                        Array.Clear(m_dLinearCoeffs, 0, m_dLinearCoeffs.Length);
                    }
                    if (m_dWeightedCoeffs != null)
                    {
                        Array.Clear(m_dWeightedCoeffs, 0, m_dWeightedCoeffs.Length);
                    }
                    if (m_dSecondOrderCoeffs != null)
                    {
                        Array.Clear(m_dSecondOrderCoeffs, 0, m_dSecondOrderCoeffs.Length);
                    }
                    if (m_dThirdOrderCoeffs != null)
                    {
                        Array.Clear(m_dThirdOrderCoeffs, 0, m_dThirdOrderCoeffs.Length);
                    }
                }
            }
            base.Dispose(Disposing);
        }
        /// <summary>
        /// Serialize Object
        /// </summary>
        /// <param name="sInfo">Serialization Information</param>
        /// <param name="SC">Streaming Context</param>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            // Written under "SeqRowId" so it matches the serialization constructor.
            sInfo.AddValue("SeqRowId", this.ChannelIndex);
            sInfo.AddValue("MeasurePeakBy", this.MeasurePeakBy);
            sInfo.AddValue("RF", this.RF);
            sInfo.AddValue("Offset", this.Offset);
            sInfo.AddValue("OffsetMass", this.OffsetMass);
            sInfo.AddValue("LinearCoeffs", this.LinearCoeffs);
            sInfo.AddValue("WeightedCoeffs", this.WeightedCoeffs);
            sInfo.AddValue("SecondOrderCoeffs", this.SecondOrderCoeffs);
            sInfo.AddValue("ThirdOrderCoeffs", this.ThirdOrderCoeffs);
            sInfo.AddValue("HLC_Avg", this.HLC_Avg);
            sInfo.AddValue("LHC_Avg", this.LHC_Avg);
        }
        /// <summary>
        /// Return the Value of R2, given the Curve Fitting
        /// </summary>
        /// <param name="curveFit">Curve Fitting</param>
        /// <returns>R2 Value</returns>
        public double GetR2(CurveFitting curveFit)
        {
            try
            {
                switch (curveFit)
                {
                    case CurveFitting.FirstOrder:
                        return this.LinearCoeffs[2];
                    case CurveFitting.WeightedLinear:
                        return this.WeightedCoeffs[2];
                    case CurveFitting.SecondOrder:
                        return this.SecondOrderCoeffs[3];
                    case CurveFitting.ThirdOrder:
                        return this.ThirdOrderCoeffs[4];
                }
            }
            catch { }
            return 0;
        }
    }
}
