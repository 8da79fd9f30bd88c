/*
 * Holds one channel's calibration analysis: its standards, two statistics objects (slot 0 measured
 * by height, slot 1 by area) and lists of carry-over height pairs. Callers feed carry-over
 * readings through AddCOHighHeight and AddCOZeroHeight. Replicate 1 opens a new pair and a later
 * replicate closes it, and closing a pair recomputes HLC_Avg or LHC_Avg on both statistics
 * objects. GetCOCorrectedValue then uses the height statistics' averages to adjust a reading
 * against the one before it. Copying, serialization and disposal each walk the same four
 * collections.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using RSTReader;
using CommonUtils;
using FileDbHandler;

using TALRARIO.Model.Results;


namespace TALRARIO.Model.Calibration
{
	[Serializable]
	//A variation of Result.SampleResult, meant for calibration analysis results
	//Stands for CalibrationAnalysis-Sample Channel Results or CAnaSCR
	public class CalibAna : OIC3700Data
	{
		/// <summary>
		/// Stays -1 until a channel is assigned; Calibration finds analyses by this value, so an
		/// unassigned one only matches a lookup for -1.
		/// </summary>
		private int m_nChannelIndex = -1;

		//Store multiple HCs/LCs
		private List<double[]> m_coHighHeights    = new List<double[]>();
		private List<double[]> m_coZeroHeights    = new List<double[]>();

		/// <summary>
		/// The loops below always run i over 0 and 1, so the array must keep exactly these two
		/// slots.
		/// </summary>
		CalibAnaStatistics[] m_statistics = new CalibAnaStatistics[]
							{new CalibAnaStatistics(MeasurePeakBy.Height),
							 new CalibAnaStatistics(MeasurePeakBy.Area) };

		private List<CalibAnaStandard>    m_lstStds       = new List<CalibAnaStandard>();

		private string m_methodName;
		private CurveFitting m_CurveFitUsed;




		//---------------------------------------------------------------------------


		public int ChannelIndex
		{
			get { return m_nChannelIndex;    }
			set { m_nChannelIndex = value; }
		}

		public string MethodName
		{
			get { return m_methodName; }
			set { m_methodName = value; }
		}

		public CurveFitting CurveFitUsed
		{
			get { return m_CurveFitUsed; }
			set { m_CurveFitUsed = value; }
		}

		private List<double[]> COHighHeights { get { return m_coHighHeights; } set { m_coHighHeights = value; } }
		private List<double[]> COZeroHeights { get { return m_coZeroHeights; } set { m_coZeroHeights = value; } }
		public CalibAnaStatistics[] Statistics { get { return m_statistics; } set { m_statistics = value; } }
		public List<CalibAnaStandard> Stds { get { return m_lstStds; } set { m_lstStds = value; } }
		//---------------------------------------------------------------------------

		//Destructor
		~CalibAna()
		{
			Dispose(false);
		}
		//Constructor
		public CalibAna()
		{
			Initialize();
		}
		/// <summary>
		/// Initialize is not called here; the field initializers already supply empty lists and
		/// fresh statistics for CopyFrom to fill.
		/// </summary>
		public CalibAna(CalibAna src)
		{
			CopyFrom(src);
		}

		//--------------------------------------------------------------------------
		
		public override void Initialize()
		{
			COHighHeights.Clear();
			COZeroHeights.Clear();
			for (int i=0; i < 2; i++)
			     Statistics[i].Initialize();

			GenUtil.ClearList<CalibAnaStandard>(Stds);
		}

		//Copy methods
		public void CopyFrom(CalibAna src)
		{
			ChannelIndex = src.ChannelIndex;

			// Each pair is copied into a new array, so later writes to [1] here do not reach the
			// source's pairs.
			COHighHeights.Clear();
			foreach (var heights in src.COHighHeights)
			{
				double[] h = new double[2];
				h[0] = heights[0];
				h[1] = heights[1];
				COHighHeights.Add(h);
			}
			COZeroHeights.Clear();
			foreach (var heights in src.COZeroHeights)
			{
				double[] h = new double[2];
				h[0] = heights[0];
				h[1] = heights[1];
				COZeroHeights.Add(h);
			}

			// Statistics are matched by index, so both objects must keep the height-then-area
			// order.
			for (int i = 0; i < 2; i++)
				Statistics[i].CopyFrom( src.Statistics[i]);

			Stds.Clear();
			foreach (var std in src.Stds)
			{
				Stds.Add(new CalibAnaStandard(std));
			}
		}

		//---------------------------------------------------------------------------

		#region Serialization Methods

		public CalibAna(System.Runtime.Serialization.SerializationInfo info,
						System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
		{
			// Each key must match the name written by GetObjectData; the lists and statistics
			// array are replaced wholesale by the deserialized ones.
			ChannelIndex = (int)info.GetValue("ChannelIndex", typeof(int));
			COHighHeights = (List<double[]>)info.GetValue("COHighHeights", typeof(List<double[]>));
			COZeroHeights = (List<double[]>)info.GetValue("COZeroHeights", typeof(List<double[]>));
			Statistics = (CalibAnaStatistics[])info.GetValue("Statistics", typeof(CalibAnaStatistics[]));
			Stds = (List<CalibAnaStandard>)info.GetValue("Stds", typeof(List<CalibAnaStandard>));
		}
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo,
										   System.Runtime.Serialization.StreamingContext SC)
		{
			base.GetObjectData(sInfo, SC);

			sInfo.AddValue("ChannelIndex", ChannelIndex);
			sInfo.AddValue("COHighHeights", COHighHeights);
			sInfo.AddValue("COZeroHeights", COZeroHeights);
			sInfo.AddValue("Statistics", Statistics);
			sInfo.AddValue("Stds", Stds);
		}
		#endregion

		//---------------------------------------------------------------------------
		public CalibAnaStandard GetStandard(SampleType stdType)
		{
			for (int i = 0; i < Stds.Count; i++)
            {
				if (Stds[i].SampleType == stdType)
					return Stds[i];
			}
			return null;
		}

		public CalibAnaStandard GetStandard(string stdName)
		{
			for (int i = 0; i < Stds.Count; i++)
			{
				if (Stds[i].StdName == stdName)
					return Stds[i];
			}
			return null;
		}

		/// <summary>
		/// Doubles are compared with ==, so only an exact match on the height-based average
		/// concentration is found, and the first match wins.
		/// </summary>
		public CalibAnaStandard GetStandard(double conc)
		{
			for (int i = 0; i < Stds.Count; i++)
			{
				if (Stds[i].AvgConcByHeight == conc)
					return Stds[i];
			}
			return null;
		}

		public ReplicateResult GetReplicate(SampleType stdType, int rep)
		{
			CalibAnaStandard sampleResult = GetStandard(stdType);
			if (sampleResult != null)
				return sampleResult.GetReplicateResult(rep);
			return null;
		}

		public ReplicateResult GetReplicate(string stdName, int rep)
		{
			CalibAnaStandard sampleResult = GetStandard(stdName);
			if (sampleResult != null)
				return sampleResult.GetReplicateResult(rep);
			return null;
		}

		public CalibAnaStatistics GetStatistics(MeasurePeakBy measurePeakBy)
		{
			for (int i = 0; i < 2; i++)
			{
				if (Statistics[i].MeasurePeakBy == measurePeakBy)
					return Statistics[i];
			}
			return null;
		}


		/// <summary>
		/// Replicate 1 appends a new pair with [1] still 0.0 and returns true without recomputing.
		/// Any other replicate writes [1] of the latest pair and recomputes; with no pair yet it
		/// stores nothing and returns false.
		/// </summary>
		public bool AddCOHighHeight(int rep, double height)
        {
			double[] hs=null;
			if (rep == 1)
			{
				hs = new double[2];
				hs[0] = height;
				COHighHeights.Add(hs);
				return true;
			}

			if (COHighHeights.Count > 0)
			{
				hs = COHighHeights[COHighHeights.Count - 1];
				hs[1] = height;
				UpdateHLC();
				return true;
			}
			return false;
		}

		public bool AddCOZeroHeight(int rep, double height)
		{
			double[] hs = null;
			if (rep == 1)
			{
				hs = new double[2];
				hs[0] = height;
				COZeroHeights.Add(hs);
				return true;
			}

			if (COZeroHeights.Count > 0)
			{
				hs = COZeroHeights[COZeroHeights.Count-1];
				hs[1] = height;
				// The zero pairs are weighed against the high pair at the same index, so whatever
				// that high pair holds now, even a [1] of 0.0, enters the result.
				UpdateLHC();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Averages the percent change from first to second high height over all pairs, e.g. (100,
		/// 102) and (200, 198) give 2% and -1%, average 0.5%. A first height of 0.0 adds 0 but
		/// still counts, and an empty list yields 0.
		/// </summary>
		private void UpdateHLC()
		{
			double totalPerc= 0.0;
			int count = 0;
			for (int i = 0; i < COHighHeights.Count; i++)
			{
				double[] hs = COHighHeights[i];
				double height1 = hs[0];
				double height2 = hs[1];

				double perc = 0.0;
				if (height1 != 0.0)
				{
					perc = 100.0 * (height2 - height1) / height1;
				}
				totalPerc += perc;
				count++;
			}
			double avgPerc = totalPerc;
			if (count > 1)
			{
				 avgPerc = totalPerc / count;
			}
			CalibAnaStatistics stat = GetStatistics(MeasurePeakBy.Height);
			if (stat == null)
            {
				DebugLog.Add("Calib Stat for Height not found to update HLC");
				return;
			}
			// Both statistics receive the same height-based average; a missing height entry is
			// logged and the area update is skipped too.
			stat.HLC_Avg = avgPerc;

			stat = GetStatistics(MeasurePeakBy.Area);
			if (stat == null)
			{
				DebugLog.Add("Calib Stat for Area not found to update HLC");
				return;
			}
			stat.HLC_Avg = avgPerc;
		}

		/// <summary>
		/// For each zero pair, perc = 100 * (zero[0] - zero[1]) / (high[1] - zero[1]), e.g. zero
		/// (5, 3) with high (100, 102) gives 100 * 2 / 99, about 2.02%. A zero[0] of 0.0 or no high
		/// pair at that index adds 0 but still counts.
		/// </summary>
		private void UpdateLHC()
		{
			double totalPerc = 0.0;
			int count = 0;
			for (int i = 0; i < COZeroHeights.Count; i++)
			{
				double[] hsZero = COZeroHeights[i];
				double height1Zero = hsZero[0];
				double height2Zero = hsZero[1];

				double perc = 0.0;
				if (height1Zero != 0.0 && i < COHighHeights.Count)
				{
					double[] hsHigh = COHighHeights[i];
					double height1High = hsHigh[0];
					double height2High = hsHigh[1];

					perc = 100.0 * (height1Zero - height2Zero) / (height2High - height2Zero);
				}
				totalPerc += perc;
				count++;
			}
			double avgPerc = totalPerc;
			if (count > 1)
			{
				avgPerc = totalPerc / count;
			}
			CalibAnaStatistics stat = GetStatistics(MeasurePeakBy.Height);
			if (stat == null)
			{
				DebugLog.Add("Calib Stat for Height not found to update LHC");
				return;
			}
			stat.LHC_Avg = avgPerc;
			stat = GetStatistics(MeasurePeakBy.Area);
			if (stat == null)
			{
				DebugLog.Add("Calib Stat for Area not found to update LHC");
				return;
			}
			stat.LHC_Avg = avgPerc;
		}

		/// <summary>
		/// A falling reading is lowered further by the drop times HLC_Avg percent, and a rising one
		/// is raised by the rise times LHC_Avg percent. E.g. previous 100, current 10, HLC_Avg 2
		/// gives 10 - 90 * 0.02 = 8.2; previous 10, current 100, LHC_Avg 2 gives 101.8. Equal
		/// readings, or no height statistics, come back unchanged.
		/// </summary>
		public double GetCOCorrectedValue(double currentValue, double previousValue)
        {
			CalibAnaStatistics stat = GetStatistics(MeasurePeakBy.Height);
			if (stat == null)
				return currentValue;
			if (currentValue < previousValue)
			{
				double corrected = currentValue - (previousValue - currentValue) * stat.HLC_Avg / 100.0;
				return corrected;
			}
			else if (currentValue > previousValue)
			{
				double corrected = currentValue + (currentValue - previousValue) * stat.LHC_Avg/100.0;
				return corrected;
			}

			return currentValue;
		}
		

		/// <summary>
		/// Recomputing over the emptied lists writes 0 into HLC_Avg and LHC_Avg of both statistics
		/// objects.
		/// </summary>
		public void ClearCOHeights()
        {
			m_coHighHeights.Clear();
			m_coZeroHeights.Clear();
			UpdateHLC();
			UpdateLHC();
		}

		/// <summary>
		/// Both outputs start at 0.0, so an empty list returns 0.0; the height and area maxima may
		/// come from different standards.
		/// </summary>
		public void GetCalibrantRange(ref double maxHeight, ref double maxArea)
        {
			maxHeight = 0.0;
			maxArea = 0.0;
			for (int i=0; i < m_lstStds.Count; i++)
            {
				if (m_lstStds[i].AvgConcByHeight > maxHeight)
				    maxHeight = m_lstStds[i].AvgConcByHeight;
				if (m_lstStds[i].AvgConcByArea > maxArea)
					maxArea = m_lstStds[i].AvgConcByArea;
			}
		}

		//---------------------------------------------------------------------------

		public static bool IsOutOfRange(double lowConc, double hiConc, double valueToTest)
        {
			// A value equal to hiConc counts as in range.
			return valueToTest > hiConc;
		}




		protected override void Dispose(bool Disposing)
		{
			if (!(IsDisposed))
			{
				if (Disposing)
				{
					if (m_coHighHeights != null)
					{
						m_coHighHeights.Clear();
					}


					if (m_coZeroHeights != null)
					{
						m_coZeroHeights.Clear();
					}

					if (m_statistics != null)
                    {
						// Array.Clear sets both statistics slots to null; the array itself stays.
						Array.Clear(m_statistics, 0, m_statistics.Length);
					}

					if (m_lstStds != null)
					{
						m_lstStds.Clear();
					}
				}
			}
			base.Dispose(Disposing);
		}

	} // End of class
} //End of Namespace
