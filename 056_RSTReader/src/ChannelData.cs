/*
 * Holds one channel's raw data points as parallel X and Y lists and moves them to and from a
 * single "[Results.Ch_N.RawData]" section, where N is the channel index plus one. Reading walks
 * the first value of every field in 8-character chunks. RSTFileReader.DecodeHexBytes turns each
 * chunk into one Y value, and X is simply the running point index. Writing hands each Y to
 * RSTFileReader.GetHexString and stores the concatenated result as one field with an empty key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonUtils;

namespace RSTReader
{
    public class ChannelData : RSTSection
    {
        #region Properties
        private int m_nChannelIdx;
        public int ChannelIdx { get { return m_nChannelIdx; } }

        /// <summary>
        /// X values are positions, not measurements: entry i holds i whenever points arrive only
        /// through AddPoint or GetRawValue.
        /// </summary>
        private List<double> listDoubleXValues = new List<double>();
        public List<double> XValues { get { return listDoubleXValues; } set { listDoubleXValues = value; } }
        
        private List<double> listDoubleYValues = new List<double>();
        public List<double> YValues { get { return listDoubleYValues; } set { listDoubleYValues = value; } }

        private string stringChannelName;
        public string ChannelName { get { return stringChannelName; } set { stringChannelName = value; } }

        private bool boolEnabled;
        public bool IsChannelEnabled { get { return boolEnabled; } set { boolEnabled = value; } }
        #endregion Properties

        /// <summary>
        /// Channel index 0 gives the section name "[Results.Ch_1.RawData]".
        /// </summary>
        public ChannelData(int channelIndex) : 
                                        base("[Results.Ch_" + (channelIndex + 1) + ".RawData]")
        {
            m_nChannelIdx = channelIndex;
        }

        public void AddPoint(double yValue)
        {
            // X is taken before Y is added, so the first point gets X 0, the second X 1, and so
            // on.
            XValues.Add(XValues.Count);
            YValues.Add(yValue);
        }
        
        /// <summary>
        /// Does not call the base Initialize, and leaves SectionName and RstFields as they are.
        /// </summary>
        public override void Initialize()
        {
            m_nChannelIdx = 0;
            stringChannelName = "";
            boolEnabled = false;

            listDoubleXValues.Clear();
            listDoubleYValues.Clear();
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            // On ToRST the base call empties RstFields before SetRawValue rebuilds them.
            base.ExchangeData(direction);

            if (direction == ExchangeDirection.FromRST)
                GetRawValue();
            else
                SetRawValue();
        }

        public void GetRawValue()
        {
            // Fresh lists replace any earlier points, so repeated reads do not accumulate.
            XValues = new List<double>();
            YValues = new List<double>();

            for (int i = 0; i < this.RstFields.Count; i++)
            {
                string srcHex = this.RstFields[i].Values[0];
                // Integer division drops a trailing partial chunk: a 20-character value yields 2
                // points, and its last 4 characters are ignored.
                int nCount = srcHex.Length / 8;

                for (int nPos = 0, nOff = 0; nPos < nCount; nPos++, nOff += 8)
                {
                    double dbl = RSTFileReader.DecodeHexBytes(srcHex.Substring(nOff, 8));
                    this.YValues.Add(dbl);
                    // X keeps counting across fields, so two fields of 16 characters each give X
                    // values 0 to 3.
                    this.XValues.Add(this.XValues.Count);
                }
            }
        }

        public void SetRawValue()
        {
            StringBuilder stringBuilder = new StringBuilder();

            int dataPoints = YValues.Count;
            for (int i = 0; i < dataPoints; i++)
            {
                double val = YValues[i];
                stringBuilder.Append(RSTFileReader.GetHexString(val));
            }

            // Clears any fields and keeps the name, so the section ends with exactly one field,
            // keyed by an empty string, whose value holds every Y encoded in order.
            Initialize(SectionName);
            SetValue("", (object)stringBuilder.ToString());
        }

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if(listDoubleXValues != null)
                    {
                        listDoubleXValues.Clear();
                        listDoubleXValues = null;
                    }
                    if(listDoubleYValues != null)
                    {
                        listDoubleYValues.Clear();
                        listDoubleYValues = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }

        ~ChannelData()
        {
            this.Dispose(false);
        }
    }
}
