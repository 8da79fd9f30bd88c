using System;
using System.Collections.Generic;
using FileDbHandler;
using CommonUtils;
using System.Windows;
using System.Windows.Shell;
using SyviRix;

namespace RSTReader
{
    //Class that defines the peaks for the specified channel
    public class ResultPeak : RSTSection
    {
        private int m_dataIndex;           //The channel number on which these peaks are defined.
        private int m_nPeakCount;          //Defines the number of peaks  
        private List<PeakInfoData> listPeakInfoData = new List<PeakInfoData>();
        private int m_nOriginalSequenceRepCount;
        private int m_nExtendedSequenceRepCount;
        private int m_nPeaksIgnoreCount;


        //Index to the result (0 based indexing)
        public int DataIndex
        {
            get { return m_dataIndex; }
            set { m_dataIndex = value; }
        }

        //Number of Peaks in the current section
        public int nPeaks
        {
            get { return m_nPeakCount; }
            set { m_nPeakCount = value; }
        }

        //List of peak related data
        public List<PeakInfoData> ListPeakInfoData
        {
            get { return listPeakInfoData; }
            set { listPeakInfoData = value; }
        }

        public int OriginalSequenceRepCount
        {
            get
            {
                return m_nOriginalSequenceRepCount;
            }
            set
            {
                m_nOriginalSequenceRepCount = value;
            }
        }

        public int ExtendedSequenceRepCount
        {
            get
            {
                return m_nExtendedSequenceRepCount;
            }
            set
            {
                m_nExtendedSequenceRepCount = value;
            }
        }

        public int PeaksIgnoreCount
        {
            get
            {
                return m_nPeaksIgnoreCount;
            }
            set
            {
                m_nPeaksIgnoreCount = value;
            }
        }

        public ResultPeak(int dataIndex)
            : base("[Results.Ch_" + (dataIndex + 1) + ".PeakInfo]")
        {
            // Initialize resets DataIndex to 0, so it must run before DataIndex is assigned on the
            // next line.
            Initialize();
            this.DataIndex = dataIndex;
            this.m_nOriginalSequenceRepCount = 0;
            this.m_nExtendedSequenceRepCount = 0;
            this.m_nPeaksIgnoreCount = 0;
        }

        //Internal class override
        //See the base class for more details
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            // nPeaks must be exchanged before the loop because it sets how many peak objects are
            // read or written.
            ExchangeData(direction, "nPeaks");
            for (int i = 0; i < this.nPeaks; i++)
            {
                // On read, peaks are appended without clearing first, so reading twice into the
                // same object adds a second set; on write, the list must already hold at least
                // nPeaks items.
                if(direction == ExchangeDirection.FromRST)
                {
                    PeakInfoData r = new PeakInfoData(this.m_dataIndex, i);
                    r.SetDataSource(DataSource);
                    this.ListPeakInfoData.Add(r);
                }
                //NOTE: We are calling the functions of object stored in the List other way u cant use it
                this.ListPeakInfoData[i].ExchangeData(direction);
            }

            // These counts are exchanged after the peak loop.
            ExchangeData(direction, "OriginalSequenceRepCount");
            ExchangeData(direction, "ExtendedSequenceRepCount");
            ExchangeData(direction, "PeaksIgnoreCount");
        }

        //Internal class override
        public override void AppendSections(ref List<RSTSection> sections)
        {
            //Call the base class function
            base.AppendSections(ref sections);

            //Call internal objects
            for (int i = 0; i < this.nPeaks; i++)
            {
                // Only the first nPeaks entries are appended, even when the list holds more.
                this.ListPeakInfoData[i].AppendSections(ref sections);
            }
        }

        //Internal class override
        public override void Initialize()
        {
            base.Initialize();
            //Initialize variables
            this.m_dataIndex = 0;
            // ClearData resets the peak count and the list but keeps the three sequence and ignore
            // counts.
            this.ClearData();
        }

        //Clears the variables 
        public void ClearData()
        {
            this.m_nPeakCount = 0;
            this.listPeakInfoData.Clear();
        }

        //Adds a new peak
        public PeakInfoData AddPeak(int peakIndex)
        {
            // Adding a peak does not raise nPeaks, so the new peak is neither exchanged nor
            // appended until the count is updated.
            PeakInfoData r = new PeakInfoData(this.m_dataIndex, peakIndex);
            this.listPeakInfoData.Add(r);
            return r;
        }

        //Internal class override
        //See the base class for more details
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (this.listPeakInfoData != null)
                    {
                        //Dispose individual objects one by one
                        for (int i = 0; i < this.listPeakInfoData.Count; i++)
                        {
                            if (this.listPeakInfoData[i] != null)
                            {
                                this.listPeakInfoData[i].Dispose();
                                // Each entry is set to null after disposal so a second pass skips
                                // it.
                                this.listPeakInfoData[i] = null;
                            }
                        }
                        this.listPeakInfoData = null;
                    }
                }
            }
            //Call the base class to dispose
            base.Dispose(Disposing);
        }

        //DTOR calls Dispose. Better practice than calling Dispose directly.
        ~ResultPeak()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// Class that define individual result object for each of the operation performed
    /// </summary>
    public class Result : RSTSection
    {
        #region private vars

        //Id for indicating the minimum required version of the rst file
        private int m_nMinimumRevision = 0;

        //Contains version string
        private string m_strMinimumVersionString = "";

        //File method source 
        private string m_strMethodSrcFile = "";

        //File Sample table source
        private string m_strSmplTblSrcFile = "";

        //File result file name
        private string m_strResultFileName = "";

        //Operator name string
        private string m_strOpNameStr = "";

        //Operator Id string
        private string m_strOpIdStr = "";

        //Version of the rst file
        private int m_nVersion = 0;

        //Firmware Revision
        private int m_nFirmwareRevision = 0;

        //Number of Channels used for this operation
        private int m_nChannelsCount = 0;

        //Data list of channels
        private List<ChannelsData1> m_channelsData = new List<ChannelsData1>();
        #endregion
        #region  Class Properties
        public int MinimumRevision
        {
            get
            {
                return m_nMinimumRevision;
            }
            set
            {
                m_nMinimumRevision = value;
            }
        }

        public string MinimumVersionString
        {
            get
            {
                return m_strMinimumVersionString;
            }
            set
            {
                m_strMinimumVersionString = value;
            }
        }

        public string MethodSrcFile
        {
            get
            {
                return m_strMethodSrcFile;
            }
            set
            {
                m_strMethodSrcFile = value;
            }
        } 
        
        public string SmplTblSrcFile
        {
            get
            {
                return m_strSmplTblSrcFile;
            }
            set
            {
                m_strSmplTblSrcFile = value;
            }
        }

        public string ResultFileName
        {
            get
            {
                return m_strResultFileName;
            }
            set
            {
                m_strResultFileName = value;
            }
        }

        public string opNameStr
        {
            get
            {
                return m_strOpNameStr;
            }
            set
            {
                m_strOpNameStr = value;
            }
        }

        public string opIdStr
        {
            get
            {
                return m_strOpIdStr;
            }
            set
            {
                m_strOpIdStr = value;
            }
        }

        public int Version
        {
            get
            {
                return m_nVersion;
            }
            set
            {
                m_nVersion = value;
            }
        }

        public int FirmwareRevision
        {
            get
            {
                return this.m_nFirmwareRevision;
            }
            set
            {
                this.m_nFirmwareRevision = value;
            }
        }

        public int Channels
        {
            get
            {
                return m_nChannelsCount;
            }
            set
            {
                m_nChannelsCount = value;
            }
        }

        public List<ChannelsData1> ChannelsData
        {
            get
            {
                return this.m_channelsData;
            }
            set
            {
                this.m_channelsData = value;
            }
        }
        #endregion

        //Contructor. Calls the base class constructor and passes the name of the section
        //as a parameter. Name of the section is '[Results.Primary]'
        public Result()
            : base("[Results.Primary]")
        {
            Initialize();
        }

        //Internal class override
        //See the base class for more details
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            ExchangeData(direction, "MinimumRevision");
            ExchangeData(direction, "MinimumVersionString");
            ExchangeData(direction, "MethodSrcFile");
            ExchangeData(direction, "SmplTblSrcFile");
            ExchangeData(direction, "ResultFileName");
            ExchangeData(direction, "opNameStr");
            ExchangeData(direction, "opIdStr");
            ExchangeData(direction, "Version");
            ExchangeData(direction, "FirmwareRevision");
            // Channels must be exchanged before the loop because it sets how many channel sections
            // follow.
            ExchangeData(direction, "Channels");            
            // A failure in any channel stops the rest of the loop; it is written to the debug
            // log and rethrown.
            try
            {
                for (int i = 0; i < this.Channels; i++)
                {
                    if (direction == ExchangeDirection.FromRST)
                    {
                        ChannelsData1 v = new ChannelsData1(i);
                        this.ChannelsData.Add(v);
                        // On read, channel data is appended without clearing first, so the list
                        // must be empty before a read.
                        v.SetDataSource(DataSource);
                    }
                    this.ChannelsData[i].ExchangeData(direction);
                    
                }
            }
            catch (Exception ex)
            {
                DebugLog.Add("Exception occurred while writing results in RST::" + ex.Message);
                throw;
            }
        }

        //Internal class override
        public override void AppendSections(ref List<RSTSection> sections)
        {
            //Call the base class function
            base.AppendSections(ref sections);

            //Call internal objects
            try
            {
                // This loop relies on ChannelsData holding at least Channels entries; if it is
                // shorter, the error is logged and the remaining channels are skipped.
                for (int i = 0; i < this.Channels; i++)
                {
                    this.ChannelsData[i].AppendSections(ref sections);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Add("Exception occurred while extracting sections from RST::" + ex.Message);
            }
        }

        //Internal class override
        //See the base class for more details
        public override void Initialize()
        {
            m_nMinimumRevision = 0;
            m_strMinimumVersionString = "";
            m_strMethodSrcFile = "";
            m_strSmplTblSrcFile = "";
            m_strResultFileName = "";
            m_strOpNameStr = "";
            m_strOpIdStr = "";
            m_nVersion = 0;
            m_nFirmwareRevision = 0;
            m_nChannelsCount = 0;

           // Initialize also clears the channel list, which Result's constructor relies on.
           CommonUtils.GenUtil.ClearList<ChannelsData1>(this.ChannelsData);
        }

        //Returns the channels data object corresponding to a channel idx
        public ChannelsData1 GetChannelsData(int channelIdx)
        {
            for (int i = 0; i < m_channelsData.Count; i++)
            {
                // ChannelIdx is compared with channelIdx + 1, so callers pass a 0 based index and
                // the stored index is taken as 1 based.
                if (m_channelsData[i].ChannelIdx == channelIdx + 1)
                {
                    return m_channelsData[i];
                }
            }

            return null;
        }

        //Internal class override
        //See the base class for more details
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    //Dispose off managed resources.
                    if (this.m_channelsData != null)
                    {
                        //Dispose all the objects individually
                        for (int i = 0; i < this.m_channelsData.Count; i++)
                        {
                            if (this.m_channelsData[i] != null)
                            {
                                this.m_channelsData[i].Dispose();
                                this.m_channelsData[i] = null;
                            }
                        }
                    }
                    this.m_channelsData = null;
                }
            }

            //Call the base class to dispose
            base.Dispose(Disposing);
        }

        //DTOR calls Dispose. Better practice than calling Dispose directly.
        ~Result()
        {
            Dispose(false);
        }
    }

    public class RawDataFormat : RSTSection
    {
        #region private vars

        //Channel info 
        private int m_nChannelIdx = 0;

        //Float size
        private int m_nFloatSize = 4;

        //Defines the number format
        private string m_NumberFormat = "Hexadecimal";
        #endregion
        #region  Class Properties
        public int ChannelIdx
        {
            get 
            {
                return m_nChannelIdx;
            }
        }
        public int FloatSize
        {
            get
            {
                return m_nFloatSize;
            }
            set
            {
                m_nFloatSize = value;
            }
        }

        public string NumberFormat
        {
            get
            {
                return m_NumberFormat;
            }
            set
            {
                m_NumberFormat = value;
            }
        }
        #endregion

        //CTOR passes the section name and index to the base class
        public RawDataFormat(int channelIndex)
            : base("[Results.Ch_" + (channelIndex + 1) + ".RawDataFormat]")
        {
            // Initialize resets the channel index to 0, so it must run before the index is stored.
            Initialize();
            this.m_nChannelIdx = channelIndex;
        }

        //Internal class override
        //See the base class for more details
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            // Only FloatSize and NumberFormat go to the file; the channel index is kept only in
            // the section name.
            ExchangeData(direction, "FloatSize");
            ExchangeData(direction, "NumberFormat");
        }

        //Internal class override
        //See the base class for more details
        public override void Initialize()
        {
            m_nChannelIdx = 0;
            // The defaults are a float size of 4 and the number format "Hexadecimal".
            this.m_nFloatSize = 4;
            this.m_NumberFormat = "Hexadecimal";
        }

        //Internal class override
        //See the base class for more details
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {

            }
            //Call the base class dispose method
            base.Dispose(Disposing);
        }

        //DTOR calls Dispose. Better practice than calling Dispose directly.
        ~RawDataFormat()
        {
            Dispose(false);
        }
    }
}
