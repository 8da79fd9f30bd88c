/*
 * Builds and persists one result record held in an RSTData object: header, method configuration,
 * sample table, per-channel raw signal, peaks and calibration data are written into it during a
 * run and read back out of it when a result is loaded. Channel data is always reached through
 * GetChannelsData, so SetChannelIndices has to run before the signal, peak and calibration calls,
 * which otherwise log or skip without effect. Calibration moves both ways between the active
 * calibration of the shared CalibrationHandlerBase and the calibration components stored per
 * channel. Saving writes a work-in-progress file and a backup file in an RstBackup folder, and
 * MoveRSTFile later copies the larger of the two into the result folder.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Globalization;
using System.IO;

using CommonUtils;
using FileDbHandler;
using PeakIntegrater;
using RSTReader;
using SyviRix;

using TALRARIO.Model.Calibration;
using TALRARIO.Model.Sequence;
using TALRARIO.Controller;

namespace TALRARIO.Model.Results
{
	/// <summary>
	/// Owns the RSTData instance and releases it in Dispose; the calibration handler is shared and
	/// only read or written through its ActiveCalibration.
	/// </summary>
	public class ActiveResultBase : IDisposable
	{
		#region Data Members

		bool m_bIsDisposed = false;
		/// <summary>
		/// Supplies ActiveCalibration to SetCalibration, SetCalibResultToRST,
		/// SetOldCalibrationToRST and the single-channel GetCalibrationResultFromRST overload.
		/// </summary>
		private CalibrationHandlerBase m_calibrationHandler;
		private RSTData m_rstData;
		private string m_resultFileName = "";
		private string m_operatorID="";
		private string m_activeDirectoryPath = "";
		#endregion //Data Members

		#region Properties

		public bool IsDisposed { get { return m_bIsDisposed; } set { m_bIsDisposed = value; } }
		public string ResultFileName { get { return m_resultFileName; } set { m_resultFileName = value; } }
		public string OperatorID { get { return m_operatorID; } set { m_operatorID = value; } }
		public string ActiveDirectoryPath { get { return m_activeDirectoryPath; } set { m_activeDirectoryPath = value; } }
		/// <summary>
		/// Assigning a loaded RSTData also refreshes ResultFileName and OperatorID from its header,
		/// so the file paths built below follow the loaded file's name.
		/// </summary>
		public RSTData RSTData { get { return m_rstData; } set { m_rstData = value; GetHeaderFromRST(); } }
		/// <summary>
		/// Dereferences m_rstData directly, so reading it after Dispose has set m_rstData to null
		/// throws NullReferenceException.
		/// </summary>
		public RSTMethod MethodData { get { return (m_rstData.m_Method); } }
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Starts with an empty RSTData, and takes its default directory from the last result base
		/// path so that FullFilePath points there until a caller changes it.
		/// </summary>
		protected ActiveResultBase(CalibrationHandlerBase calibrationHandler)
		{
			m_rstData = new RSTData();
			m_calibrationHandler = calibrationHandler;
			ActiveDirectoryPath = OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath;
		}

		#endregion Constructors

		#region Methods
		/// <summary>
		/// The header is written after the RST data is reset, so ResultFileName and OperatorID need
		/// to be set before this call or the header gets the empty defaults (a name of just
		/// ".RST").
		/// </summary>
		public void Initialize()
		{
			m_rstData.Initialize();
			SetHeaderToRST();
		}
        private void SetHeaderToRST()
        {
            // Both timestamps come from the same call time and use the current culture's default
            // DateTime text format.
            m_rstData.m_RSTFileHeader.CreatedOn = DateTime.Now.ToString();
            m_rstData.m_RSTFileHeader.LastModifiedOn = DateTime.Now.ToString();
            m_rstData.m_RSTFileHeader.Name = ResultFileName + ".RST";
            m_rstData.m_RSTFileHeader.OID = OperatorID;
            m_rstData.m_RSTFileHeader.InstrumentID = App.InstrumentId;
        }
		/// <summary>
		/// Name and OID are copied first; when Name is non-null, every ".RST" and ".rst" occurrence
		/// is removed, e.g. "Run1.RST" gives "Run1", but a mixed case ".Rst" stays. A null Name
		/// leaves ResultFileName null.
		/// </summary>
		protected void GetHeaderFromRST()
		{
			ResultFileName = m_rstData.m_RSTFileHeader.Name;
			OperatorID = m_rstData.m_RSTFileHeader.OID;
			if (m_rstData.m_RSTFileHeader.Name != null)
			{
				ResultFileName = m_rstData.m_RSTFileHeader.Name.Replace(".RST", "");
				ResultFileName = ResultFileName.Replace(".rst", "");
			}
		}
		/// <summary>
		/// Copies the instrument configuration into the method block of the current RSTData.
		/// </summary>
		public virtual void SetConfigToRST(ACA3700Config configData)
		{
			RSTData.m_Method.CopyFrom(configData);
		}
		private void SetColumnData(int nRowId, int nDeviceNum, string strDevice, string strName, string strState, int nTime, string strBase)
		{
		}

		/// <summary>
		/// Adds one calibration point per replicate of every standard; the calibration analysis at
		/// position i is paired with the channel at position i, not with its ChannelIndex. Channels
		/// that are missing are logged and skipped.
		/// </summary>
		public void SetCalibration()
		{
			if (m_calibrationHandler.ActiveCalibration == null) return;
           
            for (int i = 0; i < m_calibrationHandler.ActiveCalibration.CalibAnas.Count; i++)
			{
				ChannelsData1 channelsData = m_rstData.m_Result.GetChannelsData(i);
				if (channelsData == null)
				{
					DebugLog.Add("null Calibration Data encountered.");
					continue;
				}

				CalibrationComponent calCom = null;
				// Uses the component at index 1 when the list already holds two or more; otherwise
				// a new component is appended, which lands at index 1 only if exactly one entry
				// existed before.
				if (channelsData.Calibration.ListCalibrationComponent.Count >= 2)
				{
					calCom = channelsData.Calibration.ListCalibrationComponent[1];
				}
				else
				{
					calCom = new CalibrationComponent(channelsData.DataIndex, 1);
					channelsData.Calibration.ListCalibrationComponent.Add(calCom);
				}
				for (int j = 0; j < m_calibrationHandler.ActiveCalibration.CalibAnas[i].Stds.Count; j++)
				{
					for (int k = 0; k < m_calibrationHandler.ActiveCalibration.CalibAnas[i].Stds[j].ReplicateResults.Count; k++)
					{
						// Point ids continue from the current point count, so calling
						// SetCalibration again appends a second set of points instead of replacing
						// the first.
						RSTReader.Point point = new RSTReader.Point(calCom.ListOfPoint.Count);
						point.PeakId = m_calibrationHandler.ActiveCalibration.CalibAnas[i].Stds[j].ReplicateResults[k].PeakId;
						point.Enabled = 1;
						calCom.ListOfPoint.Add(point);
					}
				}
				// NumPts is the total point count, including any points that were already present.
				calCom.NumPts = calCom.ListOfPoint.Count;
			}
		}

		/// <summary>
		/// Rebuilds the sample table from the sequence: the fixed header fields are overwritten and
		/// all existing rows are cleared, so rows never build up across calls. A null sequence
		/// leaves the table unchanged.
		/// </summary>
		public void SetSampleTable(Sequence.Sequence sequence)
		{
			if (sequence == null) return;
			SampleTable sampleTable = m_rstData.m_SampleTable;

			sampleTable.Signature = "FlowView Sample Table File.";
			sampleTable.Version = 200;
			sampleTable.SoftwareRevision = 200;
			// Dates use the month/day/year pattern with a 24-hour clock, e.g. 9 seconds past 14:05
			// prints as 14:05:09.
			sampleTable.CreatedOn = sequence.CreatedOn.ToString("MM/dd/yyyy HH:mm:ss");
			sampleTable.SampleTableName = sequence.SequenceName;
			sampleTable.LastModifiedOn = sequence.LastModifiedOn.ToString("MM/dd/yyyy HH:mm:ss");
			sampleTable.Rows = sequence.Rows.Count;
			sampleTable.Columns = 9;
			sampleTable.ListSampleTableRow.Clear();

			for (int i = 0; i < sequence.Rows.Count; i++)
			{
				SequenceRow sequenceRow = sequence.Rows[i];
				// Table rows are numbered from 1, so sequence row 0 becomes sample table row 1.
				SampleTable.SampleTableRow sampleTableRow = new SampleTable.SampleTableRow(i + 1);
				sampleTableRow.Name = sequenceRow.SampleName;
				sampleTableRow.Reps = sequenceRow.NumReps;
				sampleTableRow.Type = sequenceRow.SampleType.ToString();
				sampleTableRow.CupType = (int)sequenceRow.CupType;
				// Every row gets a weight factor of 1 whatever the sequence row holds.
				sampleTableRow.WeightFactor = 1;
				sampleTableRow.Dil = sequenceRow.DilFactor;
				sampleTableRow.Cup = sequenceRow.VialPosition;
				sampleTableRow.Comment = sequenceRow.Comments;
				sampleTableRow.SampleId = sequenceRow.SampleId;
				sampleTableRow.ManualDilution = sequenceRow.ManualDilution;
				sampleTableRow.LimsId = sequenceRow.LimsId;
				sampleTableRow.BatchId = sequenceRow.BatchId;
				sampleTableRow.User1 = sequenceRow.User1;
				sampleTableRow.User2 = sequenceRow.User2;
				sampleTableRow.User3 = sequenceRow.User3;
				sampleTableRow.Wt = sequenceRow.Wt;
				sampleTable.ListSampleTableRow.Add(sampleTableRow);
            }
		}

		/// <summary>
		/// Replaces all channel entries with one per index given; entries are numbered by position
		/// while ChannelIdx stores the index plus one, e.g. {0, 2} gives ChannelIdx 1 and 3.
		/// </summary>
		public void SetChannelIndices(int[] indices)
		{
			m_rstData.m_Result.ChannelsData.Clear();
			m_rstData.m_Result.Channels = indices.Length;
			for (int i = 0; i < indices.Length; i++)
			{
				m_rstData.m_Result.ChannelsData.Add(new ChannelsData1(i));
				m_rstData.m_Result.ChannelsData[i].ChannelIdx = indices[i] + 1;
			}
		}

		/// <summary>
		/// X and Y are appended together so the two lists keep the same length; points for an
		/// unknown channel are dropped without a log entry.
		/// </summary>
		public void AddSignalData(int channelIndex, double xValue, double yValue)
		{
			ChannelsData1 channelsData1 = m_rstData.m_Result.GetChannelsData(channelIndex);
			if (channelsData1 != null)
			{
				channelsData1.RawData.XValues.Add(xValue);
				channelsData1.RawData.YValues.Add(yValue);
			}
		}

		public void ClearSignalData(int channelIndex)
		{
			ChannelsData1 channelsData1 = m_rstData.m_Result.GetChannelsData(channelIndex);
			if (channelsData1 != null)
			{
				channelsData1.RawData.XValues.Clear();
				channelsData1.RawData.YValues.Clear();
			}
		}
		/// <summary>
		/// Writes the same two replicate counts into every channel that has a ResultPeak and logs
		/// once per such channel.
		/// </summary>
		public void AddRepInfo(int originalSequenceRepCount, int extendedSequenceRepCount)
		{
			foreach (var mchannel in m_rstData.m_Result.ChannelsData)
			{
				var mResultPeak = mchannel.ResultPeak;
				if(mResultPeak != null)
				{
					mResultPeak.OriginalSequenceRepCount = originalSequenceRepCount;
					mResultPeak.ExtendedSequenceRepCount = extendedSequenceRepCount;
					DebugLog.Add("AddPeakIgnoreCount: Added RepCount OriginalSequenceRepCount:" + originalSequenceRepCount.ToString() + " ExtendedSequenceRepCount:" + extendedSequenceRepCount.ToString());
				}
			}
		}

        /// <summary>
        /// Channels with no ResultPeak are skipped without logging, unlike a missing channel, which
        /// is logged as an error.
        /// </summary>
        public void AddPeakIgnoreCount(int channelIndex, int peaksIgnoreCount)
        {
            ChannelsData1 channelsData1 = m_rstData.m_Result.GetChannelsData(channelIndex);
            if (channelsData1 == null)
            {
                DebugLog.Add("ERROR:: ChannelsData1 not found in RST data for channel index = " + channelIndex.ToString());
                return;
            }
            ResultPeak resultPeak = channelsData1.ResultPeak;
            if (resultPeak != null)
            {
                resultPeak.PeaksIgnoreCount = peaksIgnoreCount;
                DebugLog.Add("AddPeakIgnoreCount: Added PeakIgnoreCount:" + peaksIgnoreCount.ToString() + " for Channel:" + channelIndex.ToString());
            }
        }

        /// <summary>
        /// Appends one peak to the channel's ResultPeak, incrementing nPeaks and using the current
        /// list count as the new peak's id; GetPeaksFromRST reverses this mapping.
        /// </summary>
        public void AddPeakData(int channelIndex, PeakInfo peakInfo, double calcConcByHeight, double avgConcByHeight, double calcConcByArea, double avgConcByArea, string flags)
		{
			ChannelsData1 channelsData1 = m_rstData.m_Result.GetChannelsData(channelIndex);
			if (channelsData1 == null)
			{
				DebugLog.Add("ERROR:: ChannelsData1 not found in RST data for channel index = " + channelIndex.ToString());
				return;
			}
			ResultPeak resultPeak = channelsData1.ResultPeak;
			if (resultPeak != null)
			{
				resultPeak.nPeaks++;
				PeakInfoData peakInfoData = resultPeak.AddPeak(resultPeak.ListPeakInfoData.Count);
				peakInfoData.StartTime = peakInfo.StartTime;
				peakInfoData.BLOver = "Default";
				peakInfoData.Error = 0;
				// The marks are stored in the order max, start, end; GetPeaksFromRST reads them
				// back by index 0, 1 and 2 in that order.
				peakInfoData.PeakMarks.Add(peakInfo.PeakMaxAtX);
				peakInfoData.PeakMarks.Add(peakInfo.PeakStartX);
				peakInfoData.PeakMarks.Add(peakInfo.PeakEndX);

                // The actual height and area pass through invariant-culture text before being
                // stored, so the current culture's decimal separator has no part in the
                // conversion.
                double convertedValue = double.Parse(peakInfo.PeakHeightActual.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                peakInfoData.ActualHeight = convertedValue;
                double convertedValue2 = double.Parse(peakInfo.PeakAreaActual.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                peakInfoData.ActualArea = convertedValue2;
                // Calculated and average height are both set to the same measured height, and area
                // is handled the same way; only the concentrations arrive as separate values.
                peakInfoData.CalcHeight = peakInfo.PeakHeight;
				peakInfoData.AvgHeight = peakInfo.PeakHeight;
				peakInfoData.AvgArea = peakInfo.PeakArea;
				peakInfoData.CalcArea = peakInfo.PeakArea;
				peakInfoData.CalcConcByHeight = calcConcByHeight;
				peakInfoData.AvgConcByHeight = avgConcByHeight;
				peakInfoData.CalcConcByArea = calcConcByArea;
				peakInfoData.AvgConcByArea = avgConcByArea;
				peakInfoData.BaselineStartValue = peakInfo.BaseLineStartValue;
				peakInfoData.BaselineEndValue = peakInfo.BaseLineEndValue;
				peakInfoData.Marking = peakInfo.MarkingType.ToString();
				peakInfoData.Flags = flags;
				peakInfoData.PauseTime = peakInfo.PauseTime;

				// Temperatures come from the heated zones of the first chassis in the current
				// hardware status.
				HWStatus.StatusHeatedZones.HeaterInfo[] zoneInfoData = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[0].HeatedZones.HeaterInfoes;
				// Needs more than two zones, since zone 2 supplies the ambient value, and a zone
				// for the channel itself. With 4 zones, channel 1 reads zone 1 and ambient zone 2,
				// while channel 5 gets no temperature.
				if (zoneInfoData != null && zoneInfoData.Length > 2 && zoneInfoData.Length > channelIndex)
				{
					peakInfoData.Temperature = zoneInfoData[channelIndex].ActualTemperature;
					peakInfoData.AmbientTemperature = zoneInfoData[2].ActualTemperature;
					// Writes the formatted temperature back into the caller's PeakInfo; ".0#"
					// gives "45.68" for 45.678, "45.0" for 45, and ".5" for 0.5, with no leading
					// zero.
					peakInfo.Temperature = peakInfoData.Temperature.ToString(".0#");
				}
			}
		}

		/// <summary>
		/// Writes the active calibration's coefficients into component 0 of each channel, then
		/// rebuilds every channel's standard table from the given calibration. The channel for
		/// position i is taken from the active calibration, not from the one passed in.
		/// </summary>
		public void SetOldCalibrationToRST(Calibration.Calibration calibration)
		{
			SetCalibResultToRST(0);
			
			for (int i = 0; i < calibration.CalibAnas.Count; i++)
			{
				int channelIndex = m_calibrationHandler.ActiveCalibration.CalibAnas[i].ChannelIndex;
				ChannelsData1 chData = m_rstData.m_Result.GetChannelsData(channelIndex);

				if (chData != null)
				{
					CalibrationComponentStandard calCompStd = chData.Calibration.CalibrationComponentStandard;
					// The table is cleared before it is refilled, so calling this again replaces
					// the rows instead of adding to them.
					calCompStd.ListCalibrationComponentStandardRow.Clear();
					calCompStd.StdCount = calibration.CalibAnas[i].Stds.Count;
					for (int iStd = 0; iStd < calCompStd.StdCount; iStd++)
					{
						CalibrationComponentStandardRow compSTdRow = new CalibrationComponentStandardRow(iStd);
						compSTdRow.StdName = calibration.CalibAnas[i].Stds[iStd].StdName;
						compSTdRow.StdType = DropListOption.TextOf(calibration.CalibAnas[i].Stds[iStd].SampleType, ACA3700MethodData.SampleTypeOptions);
						compSTdRow.StdConc = calibration.CalibAnas[i].Stds[iStd].AvgConcByHeight;
						compSTdRow.NoOfReplicate = calibration.CalibAnas[i].Stds[iStd].ReplicateResults.Count;
						compSTdRow.AnalysisStartTime = calibration.CalibAnas[i].Stds[iStd].AnalysisStartTime;  

						for (int row = 0; row < calibration.CalibAnas[i].Stds[iStd].ReplicateResults.Count; row++)
						{
							// The replicate's raw height and area go into the lists named for
							// concentrations, and GetOldCalibrationFromRST reads them back as
							// actual height and area.
							compSTdRow.ListResultConcByHeight.Add(calibration.CalibAnas[i].Stds[iStd].ReplicateResults[row].Height);
							compSTdRow.ListResultConcByArea.Add(calibration.CalibAnas[i].Stds[iStd].ReplicateResults[row].Area);
						}

						calCompStd.ListCalibrationComponentStandardRow.Add(compSTdRow);
					}
				}
			}
		}

		/// <summary>
		/// Resets the calibration and tries the fixed channel range 0 to 5. A CalibAna object is
		/// reused after a channel returns false and replaced after one is added, so no added object
		/// is ever modified for the next channel.
		/// </summary>
		public void GetOldCalibrationFromRST(ref Calibration.Calibration calibration, RSTMethod mthData)
		{

			calibration.Initialize();

			Calibration.CalibAna calibAna = null;
			int chDataCount = m_rstData.m_Result.ChannelsData.Count;
			for (int i = 0; i < 6; i++)
			{
				if(calibAna == null) 
					calibAna = new Calibration.CalibAna();	
				calibAna.ChannelIndex = i;
				if (GetOldCalibrationFromRST(i, mthData, ref calibAna))
				{
					calibration.AddCalibAna(calibAna);
					calibAna = null;
				}
			}
		}

		/// <summary>
		/// Returns false only when the channel is missing; failures while reading standards or
		/// coefficients are logged and the method still returns true, keeping whatever standards
		/// were read before the failure.
		/// </summary>
		public bool GetOldCalibrationFromRST(int channelIndex, RSTMethod mthData, ref Calibration.CalibAna calibAna)
		{
			ChannelsData1 chData = m_rstData.m_Result.GetChannelsData(channelIndex);
			if (chData == null) { return false; }

			calibAna.Initialize();

			CalibrationComponentStandard calCompStd = null; 
			try
			{
				calCompStd = chData?.Calibration?.CalibrationComponentStandard;

				int numData = calCompStd?.StdCount ?? 0;

				for (int i = 0; i < numData; i++)
				{
					// Quality control rows are indexed by standard position, so the method's QC
					// table for this channel needs at least StdCount rows, or the catch below ends
					// the loop.
					bool bIsChannelExcluded = mthData.MethodChannels[channelIndex].MethodQualityControl.QCRows[i].Included;
					// A standard is taken when its QC row's sample type differs from the stored
					// type or when that row's Included value is true.
					if (mthData.MethodChannels[channelIndex].MethodQualityControl.QCRows[i].SampleType != Enums.ToSampleType(calCompStd.ListCalibrationComponentStandardRow[i].StdType) || bIsChannelExcluded == true)
					{
						Calibration.CalibAnaStandard calibAnaStd = new Calibration.CalibAnaStandard();
						calibAnaStd.StdName = calCompStd.ListCalibrationComponentStandardRow[i].StdName;

						// A null StdType leaves the sample type at the CalibAnaStandard default,
						// and an empty one maps to SampleType.None.
						if (calCompStd.ListCalibrationComponentStandardRow[i].StdType != null)
						{
							if (Convert.ToString(calCompStd.ListCalibrationComponentStandardRow[i].StdType) == string.Empty)
								calibAnaStd.SampleType = SampleType.None;
							else
								calibAnaStd.SampleType = Enums.ToSampleType(calCompStd.ListCalibrationComponentStandardRow[i].StdType);
						}
						calibAnaStd.AvgConcByHeight = calCompStd.ListCalibrationComponentStandardRow[i].StdConc;
						calibAnaStd.AvgConcByArea = calCompStd.ListCalibrationComponentStandardRow[i].StdConc;
						calibAnaStd.NumReps = calCompStd.ListCalibrationComponentStandardRow[i].NoOfReplicate;
						calibAnaStd.AnalysisStartTime = calCompStd.ListCalibrationComponentStandardRow[i].AnalysisStartTime;

						// Rebuilds each replicate from the stored lists, with RepNo starting at 1
						// and the standard's concentration as the concentration for both height
						// and area.
						for (int j = 0; j < calCompStd.ListCalibrationComponentStandardRow[i].NoOfReplicate; j++)
						{
							ReplicateResult replicateResult = new ReplicateResult();
							replicateResult.RepNo = j + 1;
							replicateResult.ActualHeight = calCompStd.ListCalibrationComponentStandardRow[i].ListResultConcByHeight[j];
							replicateResult.ActualArea = calCompStd.ListCalibrationComponentStandardRow[i].ListResultConcByArea[j];
							replicateResult.Height = replicateResult.ActualHeight;
							replicateResult.Area = replicateResult.ActualArea;
							replicateResult.ConcByHeight = calibAnaStd.AvgConcByHeight;
							replicateResult.ConcByArea = calibAnaStd.AvgConcByArea;
							calibAnaStd.AddReplicateResult(replicateResult);
						}

						calibAna.Stds.Add(calibAnaStd);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.Add("Failed to load old calibration from RST " + ex.Message);
			}

			try
			{
				// Coefficients are read from component 0, the slot that SetOldCalibrationToRST
				// writes.
				GetCalibrationResultFromRST(channelIndex, 0, mthData, ref calibAna);
			}
			catch (Exception ex)
			{
				DebugLog.Add("Failed to load calibration from RST" + ex.Message);
			}
			return true;
		}
		
		/// <summary>
		/// Iterates the active calibration's analyses by their ChannelIndex and writes each one's
		/// coefficients into component calIndex.
		/// </summary>
		public void SetCalibResultToRST(int calIndex)
		{
			for (int i = 0; i < m_calibrationHandler.ActiveCalibration.CalibAnas.Count; i++)
				SetCalibResultToRST(m_calibrationHandler.ActiveCalibration.CalibAnas[i].ChannelIndex, calIndex);
		}

		public bool SetCalibResultToRST(int channelIndex, int calIndex)
		{
			ChannelsData1 chData = m_rstData.m_Result.GetChannelsData(channelIndex);
			if (chData == null)
			{
				DebugLog.Add("ERROR:: SetCalibResultToRST -> ChannelsData1 not found in RST data.  channel Index = " + channelIndex.ToString() + "calIndex = " + calIndex.ToString());
				return false;
			}
			// Indexing the component list directly throws if calIndex is past its end; the method
			// has no catch, so SaveRSTData's call with index 1 relies on that entry existing.
			CalibrationComponent calCompData = chData.Calibration.ListCalibrationComponent[calIndex];

			Calibration.CalibAna calibAna = m_calibrationHandler.ActiveCalibration.GetCalibAna(channelIndex);
			Calibration.CalibAnaStatistics stat = calibAna.GetStatistics(MeasurePeakBy.Height);
			// Fixed element counts are copied (3, 3, 4 and 5); each destination array has to be at
			// least that long, or Array.Copy throws.
			Array.Copy(stat.LinearCoeffs, calCompData.LinearCoeffByHeight, 3);
			Array.Copy(stat.WeightedCoeffs, calCompData.WeightedCoeffByHeight, 3);
			Array.Copy(stat.SecondOrderCoeffs, calCompData.SecondOrderCoeffByHeight, 4);
			Array.Copy(stat.ThirdOrderCoeffs, calCompData.ThirdOrderCoeffByHeight, 5);

			stat = calibAna.GetStatistics(MeasurePeakBy.Area);
			Array.Copy(stat.LinearCoeffs, calCompData.LinearCoeffByArea, 3);
			Array.Copy(stat.WeightedCoeffs, calCompData.WeightedCoeffByArea, 3);
			Array.Copy(stat.SecondOrderCoeffs, calCompData.SecondOrderCoeffByArea, 4);
			Array.Copy(stat.ThirdOrderCoeffs, calCompData.ThirdOrderCoeffByArea, 5);

			// The two averages are taken from the area statistics, the last ones fetched; the
			// height statistics' averages are not written.
			calCompData.HLCAVG = stat.HLC_Avg;
			calCompData.LHCAVG = stat.LHC_Avg;

			return true;
		}

		/// <summary>
		/// Tries channels 0 to 5 whatever the channel count, and always returns true even when some
		/// channels have no calibration analysis or data.
		/// </summary>
		public bool GetCalibrationResultFromRST(int calIndex, RSTMethod mthData)
		{
			for (int i = 0; i < 6; i++)
			{
				GetCalibrationResultFromRST(i, calIndex, mthData);
			}
			return true;
		}

		public bool GetCalibrationResultFromRST(int channelIndex, int calIndex, RSTMethod mthData)
		{
			Calibration.CalibAna calibAna = m_calibrationHandler.ActiveCalibration.GetCalibAna(channelIndex);
			if (calibAna == null)
				return false;

			return GetCalibrationResultFromRST(channelIndex, calIndex, mthData, ref calibAna);
		}

		/// <summary>
		/// Copies coefficients from component calIndex into both the height and area statistics of
		/// calibAna, the reverse of SetCalibResultToRST. Both statistics receive the same two
		/// stored averages. Any exception is swallowed, so a missing component still returns true
		/// and leaves the statistics partly updated.
		/// </summary>
		public bool GetCalibrationResultFromRST(int channelIndex, int calIndex, RSTMethod mthData, ref Calibration.CalibAna calibAna)
		{
			RSTData rstData = this.RSTData;
			try
			{
				ChannelsData1 chData = rstData.m_Result.GetChannelsData(channelIndex);
				if (chData == null)
					return false;

				CalibrationComponent calCompData = chData.Calibration.ListCalibrationComponent[calIndex];

				Calibration.CalibAnaStatistics stat = calibAna.GetStatistics(MeasurePeakBy.Height);
				Array.Copy(calCompData.LinearCoeffByHeight, stat.LinearCoeffs, 3);
				Array.Copy(calCompData.WeightedCoeffByHeight, stat.WeightedCoeffs, 3);
				Array.Copy(calCompData.SecondOrderCoeffByHeight, stat.SecondOrderCoeffs, 4);
				Array.Copy(calCompData.ThirdOrderCoeffByHeight, stat.ThirdOrderCoeffs, 5);
				stat.HLC_Avg = calCompData.HLCAVG;
				stat.LHC_Avg = calCompData.LHCAVG;

				stat = calibAna.GetStatistics(MeasurePeakBy.Area);
				Array.Copy(calCompData.LinearCoeffByArea, stat.LinearCoeffs, 3);
				Array.Copy(calCompData.WeightedCoeffByArea, stat.WeightedCoeffs, 3);
				Array.Copy(calCompData.SecondOrderCoeffByArea, stat.SecondOrderCoeffs, 4);
				Array.Copy(calCompData.ThirdOrderCoeffByArea, stat.ThirdOrderCoeffs, 5);
				stat.HLC_Avg = calCompData.HLCAVG;
				stat.LHC_Avg = calCompData.LHCAVG;
			}
			catch
			{ }
			return true;
		}

		/// <summary>
		/// Writes the current data to the .wip file and keeps the .bak file as the largest version
		/// seen so far: an empty .bak is created if none exists, and the .wip is copied over it
		/// only when it is strictly larger.
		/// </summary>
		public bool SaveRSTData()
		{
			TextFile rstLog = null;
			try
			{
				rstLog = new TextFile(RstLogFile); 
				// The RstBackup folder under the instrument database path holds the .wip, .bak and
				// log files.
				if (!Directory.Exists(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\RstBackup"))
				{
					rstLog.AddLine("Creating RstBackup Directory");
					Directory.CreateDirectory(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\RstBackup");
				}

				rstLog.AddLine("Creating RST wip File");
				SaveRSTData(wipRSTFile);

				if (File.Exists(wipRSTFile))
				{
					if (!File.Exists(bakRSTFile))
					{
						rstLog.AddLine("Create empty backup RST File");
						File.Create(bakRSTFile).Close();
					}
					FileInfo fileInfoWip = new FileInfo(wipRSTFile);
					FileInfo fileInfoBak = new FileInfo(bakRSTFile);

					if (fileInfoWip.Length > fileInfoBak.Length)
					{
						rstLog.AddLine("Creating backup RST file from wip file");
						File.Copy(wipRSTFile, bakRSTFile, true);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				rstLog.AddLine("SaveRSTData exception::" + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Built from ActiveDirectoryPath, which the constructor fills with the last result base
		/// path.
		/// </summary>
		public string FullFilePath
		{
			get { return ActiveDirectoryPath + "\\" + m_resultFileName + ".RST"; }
		}

		public string wipRSTFile
		{
			// The .wip name has no sequence timestamp, so successive sequences with the same
			// result name share one .wip file.
			get { return ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\RstBackup" + "\\" + m_resultFileName + ".wip"; }
		}
		public string bakRSTFile
		{
			get
			{
				string seqStartTime = "";
				if (!string.IsNullOrEmpty(App.SeqStartTime))
				{
					// SeqStartTime is parsed with the current culture and appended as an
					// underscore followed by a compact date-time, giving one .bak per result name
					// and sequence start.
					seqStartTime = Convert.ToDateTime(App.SeqStartTime).ToString("_yyyyMMddHHmmss");
				}
				return ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\RstBackup" + "\\" + m_resultFileName + seqStartTime + ".bak";
			}
		}
		public string RstLogFile
		{
			get
			{
				string seqStartTime = "";
				if (!string.IsNullOrEmpty(App.SeqStartTime))
				{
					seqStartTime = Convert.ToDateTime(App.SeqStartTime).ToString("_yyyyMMddHHmmss");
				}
				// The log name follows the .bak name and appends "RSTLog.txt" directly, with no
				// separator.
				return ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\RstBackup" + "\\" + m_resultFileName + seqStartTime + "RSTLog.txt";
			}
		}

		/// <summary>
		/// Acts only when both .wip and .bak exist. A .wip smaller than the .bak is rewritten from
		/// memory first; then the larger file, or the .wip on a tie, is copied over the final .RST
		/// and the .wip is deleted, while the .bak stays. Returns false when either file is missing
		/// or on any exception.
		/// </summary>
		public bool MoveRSTFile()
		{
			TextFile rstLog = null;
			try
			{
				rstLog = new TextFile(RstLogFile);
				if (File.Exists(wipRSTFile) && File.Exists(bakRSTFile))
				{
					FileInfo fileInfoWip = new FileInfo(wipRSTFile);
					FileInfo fileInfoBak = new FileInfo(bakRSTFile);

					if (fileInfoWip.Length < fileInfoBak.Length)
					{
						rstLog.AddLine("MoveRSTFile - Create a new RST File with final data");
						SaveRSTData(wipRSTFile);
					}

					fileInfoWip = new FileInfo(wipRSTFile);
					fileInfoBak = new FileInfo(bakRSTFile);
					string srcFile = fileInfoWip.Length >= fileInfoBak.Length ? wipRSTFile : bakRSTFile;

					// Defaults to the Results folder under the instrument database path; a
					// non-empty last result base path takes its place.
					string destfile = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\" + "Results" + "\\" + m_resultFileName + ".RST";
					if (!string.IsNullOrEmpty(OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath))
					{
						destfile = OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath + "\\" + m_resultFileName + ".RST";
					}

					File.Copy(srcFile, destfile, true);
					File.Delete(wipRSTFile);
					return true;
				}
			}
			catch (Exception ex)
			{
				rstLog.AddLine("MoveRSTFile exception " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Always stores the active calibration's coefficients into component 1 before writing, so
		/// every saved file carries the current calibration.
		/// </summary>
		public bool SaveRSTData(string filePath)
		{
			var log = new TextFile(RstLogFile);
			log.AddLine("Setting calibration results");
			SetCalibResultToRST(1);
			return RSTFileReader.Write(filePath, m_rstData, RstLogFile);
		}

		/// <summary>
		/// The list is cleared first, so callers get an empty list when the data or channel is
		/// missing or channelIndex is negative.
		/// </summary>
		public void GetPeaksFromRST(int channelIndex, ref List<PeakInfo> peakInfos)
		{
			peakInfos.Clear();

			if (m_rstData == null || m_rstData.m_Result == null || channelIndex < 0) return;

			ChannelsData1 chData = m_rstData.m_Result.GetChannelsData(channelIndex);
			if (chData == null) return;

			List<double> rawYValues = chData.RawData.YValues;
			List<PeakInfoData> peakInfoDatas = chData.ResultPeak.ListPeakInfoData;
			for (int i = 0; i < peakInfoDatas.Count; i++)
			{
				PeakInfo peakInfo = new PeakInfo();
				PeakInfoData ptData = peakInfoDatas[i];

				peakInfo.PeakIndex = i;
				// Peak names are one-based numbers: the first peak gets "1".
				peakInfo.PeakName = (i + 1).ToString();
				peakInfo.StartTime = ptData.StartTime;
				// Marks are read only when all three are present; otherwise the positions keep
				// PeakInfo's defaults.
				if (ptData.PeakMarks.Count >= 3)
				{
					peakInfo.PeakMaxAtX = ptData.PeakMarks[0];
					peakInfo.PeakStartX = ptData.PeakMarks[1];
					peakInfo.PeakEndX = ptData.PeakMarks[2];
				}

                // The actual values pass through invariant-culture text, just as AddPeakData
                // stores them.
                peakInfo.PeakHeightActual = double.Parse(ptData.ActualHeight.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                peakInfo.PeakHeight = ptData.CalcHeight;
                peakInfo.PeakAreaActual = double.Parse(ptData.ActualArea.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                peakInfo.PeakArea = ptData.CalcArea;

                peakInfo.PeakConcByHeight = ptData.CalcConcByHeight;
                peakInfo.PeakConcByArea = ptData.CalcConcByArea;
                peakInfo.PeakHeightAvg = ptData.AvgHeight;
                peakInfo.PeakAreaAvg = ptData.AvgArea;

                peakInfo.PeakConcAvgByHeight = ptData.AvgConcByHeight;
                peakInfo.PeakConcAvgByArea = ptData.AvgConcByArea;
                peakInfo.Flags = ptData.Flags;

                // Only positive temperatures are formatted; zero or below leaves the PeakInfo
                // temperature at its default.
                if (ptData.Temperature > 0)
				{
					peakInfo.Temperature = ptData.Temperature.ToString(".0#");
				}
				peakInfo.PauseTime = ptData.PauseTime;
				// Mark positions are truncated to sample indices, e.g. 12.7 becomes 12. The
				// baseline values are copied only when their marks fall inside the raw signal, and
				// the peak maximum is read from the raw Y values at the max mark.
				int indx = (int)peakInfo.PeakStartX;
				if (indx >= 0 && indx < rawYValues.Count)
				{
					peakInfo.BaseLineStartValue = ptData.BaselineStartValue;
				}
				indx = (int)peakInfo.PeakMaxAtX;
				if (indx >= 0 && indx < rawYValues.Count)
				{
					peakInfo.PeakMaxValue = rawYValues[indx];
				}
				indx = (int)peakInfo.PeakEndX;
				if (indx >= 0 && indx < rawYValues.Count)
				{
					peakInfo.BaseLineEndValue = ptData.BaselineEndValue;
				} 

				try
				{
					// A marking text that is not a valid Marking name, or is null, makes
					// Enum.Parse throw, and the peak falls back to AutoLCR.
					peakInfo.MarkingType = (Marking)Enum.Parse(typeof(Marking), ptData.Marking);
				}
				catch
				{
					peakInfo.MarkingType = Marking.AutoLCR;
				}

				peakInfos.Add(peakInfo);
			}
		}

		/// <summary>
		/// Always returns six lists, one per channel index from 0 to 5; channels that are missing
		/// give empty lists.
		/// </summary>
		public void GetPeaksFromRST(out List<PeakInfo>[] peaksList)
		{
			int chDataCount = m_rstData.m_Result.ChannelsData.Count;
			peaksList = new List<PeakInfo>[6]; 
			for (int i = 0; i < 6; i++)
			{
				List<PeakInfo> peakInfos = new List<PeakInfo>();
				GetPeaksFromRST(i, ref peakInfos);
				peaksList[i] = peakInfos;
			}
		}

		public bool IsResultFileExists()
		{
			// Checks under the last result base path, not ActiveDirectoryPath, so it can disagree
			// with FullFilePath once ActiveDirectoryPath has been changed.
			return File.Exists(OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath + "\\" + m_resultFileName + ".RST");
		}
	
		#endregion //Methods

		#region IDisposable

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ActiveResultBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// Only an explicit Dispose releases the RSTData; the finalizer path just sets the flag.
		/// Calling Dispose again does nothing more, because m_rstData is already null.
		/// </summary>
		protected virtual void Dispose(bool Disposing)
		{
			if (!m_bIsDisposed)
			{
				if (Disposing)
				{
					if (m_rstData != null)
					{
						m_rstData.Dispose();
						m_rstData = null;
					}
				}
			}
			m_bIsDisposed = true;
		}
		#endregion //IDisposable
	}
}
