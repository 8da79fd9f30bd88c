/*
 * Holds one calibration standard's identity and timing on top of the inherited result statistics.
 * Sample type, name, row id and replicate count can be set one by one or taken from a sequence
 * row: assigning SequenceRow copies those four values over whatever was there. Copying and
 * serialization carry the six identity and timing fields, and disposal releases the owned sequence
 * row.
 */
using System;
using System.Xml.Serialization;

using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;

using RSTReader;


namespace TALRARIO.Model.Calibration
{
	[Serializable]
	public class CalibAnaStandard : SampleChannelResultStatistics
	{

		private SequenceRow m_sequenceRow = new SequenceRow();


		private SampleType m_sampleType;
		private string m_stdName;
		private int m_nSeqRowId;
		private DateTime m_dtAnalysisStartTime;
		private DateTime m_dtAnalysisEndTime;
		private int m_nNumReps;
		private double m_dConcInFinalUnit;

		public SampleType SampleType {
			get { return m_sampleType; }
			set { m_sampleType = value; } }

		public string StdName {
			get { return m_stdName;  }
			set { m_stdName = value; } }

		public int SeqRowId {
			get { return m_nSeqRowId; }
			set { m_nSeqRowId = value; } }

		public DateTime AnalysisStartTime {
			get { return m_dtAnalysisStartTime; }
			set { m_dtAnalysisStartTime = value; } }

		public DateTime AnalysisEndTime {
			get { return m_dtAnalysisEndTime; }
			set { m_dtAnalysisEndTime = value; } }

		public int NumReps {
			get { return m_nNumReps; }
			set { m_nNumReps = value; } }

		/// <summary>
		/// The value must not be null, since OnSequenceRowChanged reads it right after it is
		/// stored.
		/// </summary>
		public SequenceRow SequenceRow { get { return m_sequenceRow; } set { m_sequenceRow = value;  OnSequenceRowChanged(); } }

		public double ConcInFinalUnit { get { return m_dConcInFinalUnit; } set { m_dConcInFinalUnit = value; } }

		public string RelativeError { get; set; }
		public string RETolerance { get; set; }

		//---------------------------------------------------------------------------
		//Destructor
		~CalibAnaStandard()
		{
			Dispose(false);
		}

		//Constructor
		public CalibAnaStandard()
		{
			Initialize();
		}
		/// <summary>
		/// The base copy runs first, then CopyFrom; SequenceRow stays the new instance from the
		/// field initializer, not the source's row.
		/// </summary>
		public CalibAnaStandard(CalibAnaStandard src): base(src)
		{
			CopyFrom(src);
		}
		public override void Initialize()
		{
			SampleType = default(SampleType);
			StdName = "";
			SeqRowId = 0;
			AnalysisStartTime = new DateTime();
			AnalysisEndTime = new DateTime();
			NumReps = 0;
			// The owned row is reset in place rather than replaced, so OnSequenceRowChanged does
			// not run and the values set above stay.
			SequenceRow.Initialize();

		}

		//Copy methods
		public void CopyFrom(CalibAnaStandard src)
		{
			SampleType = src.SampleType;
			StdName = src.StdName;
			SeqRowId = src.SeqRowId;
			// Rebuilding from ticks yields a DateTime whose Kind is Unspecified, whatever the
			// source's Kind was.
			AnalysisStartTime = new DateTime(src.AnalysisStartTime.Ticks);
			AnalysisEndTime = new DateTime(src.AnalysisEndTime.Ticks);
			NumReps = src.NumReps;
		}

		//---------------------------------------------------------------------------

		#region Serialization Methods

		public CalibAnaStandard(System.Runtime.Serialization.SerializationInfo info,
						System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
		{
			// Each key must match the name written by GetObjectData below.
			SampleType = (SampleType)info.GetValue("SampleType", typeof(SampleType));
			StdName = (string)info.GetValue("StdName", typeof(string));
			SeqRowId = (int)info.GetValue("SeqRowId", typeof(int));
			AnalysisStartTime = (DateTime)info.GetValue("AnalysisStartTime", typeof(DateTime));
			AnalysisEndTime = (DateTime)info.GetValue("AnalysisEndTime", typeof(DateTime));
			NumReps = (int)info.GetValue("NumReps", typeof(int));
		}
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo,
										   System.Runtime.Serialization.StreamingContext SC)
		{
			base.GetObjectData(sInfo, SC);

			sInfo.AddValue("SampleType", SampleType);
			sInfo.AddValue("StdName", StdName);
			sInfo.AddValue("SeqRowId", SeqRowId);
			sInfo.AddValue("AnalysisStartTime", AnalysisStartTime);
			sInfo.AddValue("AnalysisEndTime", AnalysisEndTime);
			sInfo.AddValue("NumReps", NumReps);
		}
		#endregion

		//---------------------------------------------------------------------------
		protected override void Dispose(bool Disposing)
		{
			if (!(IsDisposed))
			{
				if (Disposing)
				{
					if (m_sequenceRow != null)
					{
						// The row is set to null after disposal, so later reads of SequenceRow
						// return null.
						m_sequenceRow.Dispose();
						m_sequenceRow = null;
					}
				}
			}
			base.Dispose(Disposing);
		}


		/// <summary>
		/// Overwrites the four identity fields from the row; values set earlier through their own
		/// properties are lost.
		/// </summary>
		private void OnSequenceRowChanged()
        {
			SampleType = m_sequenceRow.SampleType;
			StdName = m_sequenceRow.SampleName;
			SeqRowId = m_sequenceRow.RowId;
			NumReps = m_sequenceRow.NumReps;

		}
	} // End of class
} //End of Namespace
