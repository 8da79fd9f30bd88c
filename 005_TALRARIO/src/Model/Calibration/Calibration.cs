/*
 * Groups the calibration analyses of a run, one CalibAna per channel, found by ChannelIndex rather
 * than by list position. Channel-level calls (adding or fetching standards and replicates) first
 * find the channel's analysis and then hand off to it. They do nothing, or return null, when no
 * channel matches. GetCalibAnaSortedSTD returns a sorted copy and leaves the stored list
 * untouched.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using CommonUtils;
using RSTReader;

using TALRARIO.Model.Results;


namespace TALRARIO.Model.Calibration
{
	[Serializable]
	public class Calibration : OIC3700Data
	{
		private string m_strMethodName = "ActiveMethod";

		private DateTime m_dtAnalysisStartTime;
		private DateTime m_dtAnalysisEndTime;

		//Channel or Method info
		private int m_nNumChannels;

		private List<CalibAna> m_lstCalibAna = new List<CalibAna>();

		

		//---------------------------------------------------------------------------

		public string MethodName { 
			get { return m_strMethodName; }
			set { m_strMethodName = value; }
			}

		public DateTime AnalysisStartTime {
			get { return m_dtAnalysisStartTime; }
			set { m_dtAnalysisStartTime = value; }
		}

		public DateTime AnalysisEndTime {
			get { return m_dtAnalysisEndTime; }
			set { m_dtAnalysisEndTime = value; }
		}

		public int NumChannels {
			get { return m_nNumChannels; }
			set { m_nNumChannels = value; }
			}

		public List<CalibAna> CalibAnas { get { return m_lstCalibAna; } set { m_lstCalibAna = value; } }

		//---------------------------------------------------------------------------

		//Destructor
		~Calibration()
		{
			Dispose(false);
		}

		//Constructor
		public Calibration()
		{
			Initialize();
			NumChannels = 1;
		}

		/// <summary>
		/// Initialize runs first, so the given count replaces its default of 1.
		/// </summary>
		public Calibration(int numChannels)
		{
			Initialize();
			NumChannels = numChannels;
		}
		public Calibration(Calibration src)
		{
			CopyFrom(src);
		}

		//--------------------------------------------------------------------------
		
		public override void Initialize()
		{
			NumChannels = 1;

			MethodName = "ActiveMethod";

			// Both times start at the current local time until set.
			AnalysisStartTime = DateTime.Now;
			AnalysisEndTime = DateTime.Now;
		

			GenUtil.ClearList<CalibAna>(CalibAnas);
		}

		//Copy methods
		public void CopyFrom(Calibration src)
		{
			// Header fields are copied and each channel analysis is copied into a new list.
			NumChannels = src.NumChannels;
			MethodName = src.MethodName;
			AnalysisStartTime = new DateTime(src.AnalysisStartTime.Ticks);
			AnalysisEndTime = new DateTime(src.AnalysisEndTime.Ticks);

			List<CalibAna> lstCalibAna = new List<CalibAna>();
			foreach (CalibAna calibAna in src.CalibAnas)
				lstCalibAna.Add(calibAna != null ? new CalibAna(calibAna) : null);
			CalibAnas = lstCalibAna;
		}

		//---------------------------------------------------------------------------

		#region Serialization Methods

		public Calibration(System.Runtime.Serialization.SerializationInfo info,
						System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
		{
			NumChannels = (int)info.GetValue("NumChannels", typeof(int));
			// MethodName is stored under the key "SequenceName"; reading and writing must use this
			// same key.
			MethodName = (string)info.GetValue("SequenceName", typeof(string));
			AnalysisStartTime = (DateTime)info.GetValue("AnalysisStartTime", typeof(DateTime));
			AnalysisEndTime = (DateTime)info.GetValue("AnalysisEndTime", typeof(DateTime));

			CalibAnas = (List<CalibAna>) info.GetValue("CalibAnas", typeof(List<CalibAna>));
		}
		#endregion

		protected override void Dispose(bool Disposing)
		{
			if (!(IsDisposed))
			{
				if (Disposing)
				{
					if (m_lstCalibAna != null)
					{
						for (int i = 0; i < m_lstCalibAna.Count; i++)
						{
							if (m_lstCalibAna[i] != null)
							{
								// Each owned analysis is disposed before the list is cleared.
								m_lstCalibAna[i].Dispose();
							}
						}
						m_lstCalibAna.Clear();
					}
				}
			}
			base.Dispose(Disposing);
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo,
										   System.Runtime.Serialization.StreamingContext SC)
		{
			base.GetObjectData(sInfo, SC);

			sInfo.AddValue("NumChannels", NumChannels);
			sInfo.AddValue("SequenceName", MethodName);
			sInfo.AddValue("AnalysisStartTime", AnalysisStartTime);
			sInfo.AddValue("AnalysisEndTime", AnalysisEndTime);

			sInfo.AddValue("CalibAnas", CalibAnas);
		}

		//---------------------------------------------------------------------------
		public CalibAna GetCalibAna(int channelIndex)
        {
			// Returns the first analysis with a matching ChannelIndex, or null.
			for (int i = 0; i < m_lstCalibAna.Count; i++)
            {
				if (m_lstCalibAna[i].ChannelIndex == channelIndex)
					return m_lstCalibAna[i];
            }
			return null;
		}

		/// <summary>
		/// Works on a copy of the matching channel's analysis, with its own standards list, so
		/// stored standards are never reordered. Zero_RM standards are taken out, the rest are
		/// sorted by ascending SampleType value, and the last removed zero standard is put back at
		/// the front.
		/// </summary>
		public CalibAna GetCalibAnaSortedSTD(int channelIndex, bool bRemoveZeroSampleType = true)
		{
			CalibAnaStandard temp = new CalibAnaStandard();
			CalibAnaStandard tempZero = null;

			for (int i = 0; i < m_lstCalibAna.Count; i++)
			{
				if (m_lstCalibAna[i].ChannelIndex == channelIndex)
				{
					CalibAna calibAnaSorted = new CalibAna(m_lstCalibAna[i]);
					//Remove Zero Std (Sample type 37) if it exists in results
					if (bRemoveZeroSampleType)
					{
						for (int j = 0; j < calibAnaSorted.Stds.Count; j++)
						{

							if (calibAnaSorted.Stds[j].SampleType == SampleType.Zero_RM)
							{
								tempZero = new CalibAnaStandard();
								tempZero = calibAnaSorted.Stds[j];
								calibAnaSorted.Stds.RemoveAt(j);
							}
						}
					}
					// With one standard or none left, the copy is dropped and the search moves on
					// to any later entry with the same channel index, ending in null if none has
					// more.
					if(calibAnaSorted.Stds.Count > 1)
					{
						// Bubble sort: each pass swaps neighbours only when strictly out of order,
						// so standards of equal type keep their relative order. E.g. types ordered
						// C, A, B with A < B < C become A, B, C.
						for (int k = calibAnaSorted.Stds.Count; k > 1; k--)
						{
							for (int j = 1; j <= (calibAnaSorted.Stds.Count - 1); j++)
							{
								if ((int)calibAnaSorted.Stds[j].SampleType < (int)calibAnaSorted.Stds[j - 1].SampleType)
								{
									temp = calibAnaSorted.Stds[j];
									calibAnaSorted.Stds[j] = calibAnaSorted.Stds[j - 1];
									calibAnaSorted.Stds[j - 1] = temp;
								}
							}
						}
						// The zero standard is inserted only after sorting, so it leads the list
						// whatever its type value.
						if (tempZero != null)
						{
							calibAnaSorted.Stds.Insert(0, tempZero);
						}
						return calibAnaSorted;
					}

				}
			}
			return null;
		}
		public CalibAnaStandard GetCalibAnaStd(int nChannelIndex, SampleType stdType)
        {
			CalibAna calibAna = GetCalibAna(nChannelIndex);
			if (calibAna != null)
				return calibAna.GetStandard(stdType);
			return null;

		}


		public ReplicateResult GetReplicate(int nChannelIndex, SampleType stdType, int nRepNo)
		{
			CalibAnaStandard CalibAnaStd = GetCalibAnaStd(nChannelIndex, stdType);
			if ( CalibAnaStd != null)
				return CalibAnaStd.GetReplicateResult(nRepNo);
			return null;

		}

		/// <summary>
		/// No check is made for an existing analysis with the same ChannelIndex; lookups return the
		/// earlier one.
		/// </summary>
		public void AddCalibAna(CalibAna sampleChannelResult)
		{
			CalibAnas.Add(sampleChannelResult);
		}

		
		/// <summary>
		/// The standard is silently dropped when no analysis has this channel index.
		/// </summary>
		public void AddStandard(int nChannelIndex, CalibAnaStandard sampleResult)
		{
			CalibAna calibAna = GetCalibAna(nChannelIndex);
			if (calibAna != null)
				calibAna.Stds.Add(sampleResult);
		}

		public void AddReplicate(int nChannelIndex, SampleType stdType, ReplicateResult repResult)
		{
			// The replicate goes to the first standard of that type on the channel; it is dropped
			// if either one is missing.
			CalibAnaStandard calibAnaStd = GetCalibAnaStd(nChannelIndex, stdType);
			if (calibAnaStd != null)
				calibAnaStd.AddReplicateResult(repResult);
		}

		//---------------------------------------------------------------------------
		
		public void ClearCOHeights()
        {
			// Null entries are skipped; each analysis resets its carry-over averages to 0.
			for (int i = 0; i < m_lstCalibAna.Count; i++)
            {
				if (m_lstCalibAna[i] != null)
				{
					m_lstCalibAna[i].ClearCOHeights();
				}
            }
		}


		//---------------------------------------------------------------------------

		public void UpdateMethodNames(RSTMethod methodData)
		{
			for (int i = 0; i < m_lstCalibAna.Count; i++)
			{
				CalibAna calib = m_lstCalibAna[i];
				int nChannelIndex = calib.ChannelIndex;
				// Each analysis takes the name methodData gives for its own ChannelIndex, not for
				// its list position.
				calib.MethodName = methodData.GetMethodName(nChannelIndex);
			}
			return;
		}

		


	} // End of class
} //End of Namespace
