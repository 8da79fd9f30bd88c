/*
 * Serialisable containers for raw per-channel signal values: LORROLIO3700RSTFile holds a channel
 * count and one RawSignalData, which holds one RawChannelSignalData per channel. Both types
 * serialise by name through a SerializationInfo constructor paired with GetObjectData, so the
 * names written and read must match. Copy constructors build new channel objects instead of
 * sharing the source list. Dispose passes disposal down to every channel entry.
 */
using CommonUtils;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TALRARIO.Model
{
    /// <summary>
    /// LORROLIO RST file implementation
    /// 
    /// RST file stores raw signal data with the acquisition data
    /// 
    /// </summary>
    [Serializable]
    public class LORROLIO3700RSTFile : OIC3700Data
    {
        int m_nNumChannels;

        //Raw signal values to be stored in the log book
        RawSignalData? m_rawSignalData;

        public int NumChannels
        {
            get
            {
                return m_nNumChannels;
            }

            set
            {
                m_nNumChannels = value;
            }
        }

        public RawSignalData RawSignalData
        {
            get
            {
                // The getter asserts the field is non-null, but Dispose sets it to null, so
                // ClearData and AddData must not be called on a disposed object.
                return m_rawSignalData!;
            }

            set
            {
                this.m_rawSignalData = value;
            }
        }

        /// <summary>
        /// Creates one empty channel entry for each index from 0 to nNumOfChannels-1.
        /// </summary>
        public LORROLIO3700RSTFile(int nNumOfChannels)
        {
            this.NumChannels = nNumOfChannels;
            this.RawSignalData = new RawSignalData(nNumOfChannels);
        }

        public LORROLIO3700RSTFile(LORROLIO3700RSTFile src)
        {
            CopyFrom(src);
        }

        /// <summary>
        /// Replaces this object's raw data with a new RawSignalData whose channel entries are built
        /// from src's entries, so the two objects do not share a channel list.
        /// </summary>
        public void CopyFrom(LORROLIO3700RSTFile src)
        {
            this.NumChannels = src.NumChannels;
            this.RawSignalData = new RawSignalData(src.RawSignalData);
        }

        /// <summary>
        /// Reads the fields by name and skips any name it does not recognise. Fields missing from
        /// the stream keep their defaults.
        /// </summary>
        public LORROLIO3700RSTFile(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            SerializationInfoEnumerator sEnum = info.GetEnumerator();
            while (sEnum.MoveNext())
            {
                switch (sEnum.Current.Name)
                {
                    case "NumChannels":
                        this.NumChannels = (int)sEnum.Current.Value!;
                        break;
                    case "RawSignalData":
                        this.RawSignalData = (RawSignalData)sEnum.Current.Value!;
                        break;
                }
            }
        }


        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("NumChannels", this.NumChannels);
            sInfo.AddValue("RawSignalData", this.RawSignalData);
        }

        public void ClearData()
        {
            m_rawSignalData!.Clear();
        }

        public void AddData(int nChannelIndex, double uData)
        {
            m_rawSignalData!.AddData(nChannelIndex, uData);
        }

        ~LORROLIO3700RSTFile()
        {
            Dispose(false);
        }

        /// <summary>
        /// Raw data is released only when Disposing is true. The finalizer path skips it and runs
        /// only the base cleanup.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!this.IsDisposed)
            {
                if (Disposing)
                {
                    if (m_rawSignalData != null)
                    {
                        m_rawSignalData.Dispose();
                        m_rawSignalData = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }


        /// <summary>
        /// Builds an IEEE 754 single-precision bit pattern by hand and returns its four bytes least
        /// significant first, each as two hex digits. For example, 1.0 is 0x3F800000, giving
        /// "0000803F", and -2.0 gives "000000C0".
        /// </summary>
        private string GetHexString(double value)
        {
            uint sign = 0;
            double fValue = value;
            if (value < 0)
            {
                sign = 1;
                fValue = -value;
            }

            int exponent = 0;
            // Halves or doubles the value until it lies in [1, 2), counting the binary exponent.
            // For example, 6.0 becomes 1.5 with exponent 2.
            while ((fValue != 0) && ((fValue >= 2) || (fValue < 1)))
            {
                if (fValue >= 2)
                {
                    fValue = fValue / 2;
                    exponent++;
                }

                if (fValue < 1)
                {
                    fValue = fValue * 2;
                    exponent--;
                }
            }
            fValue--;

            int mantissa;
            mantissa = 0;
            // Takes the 23 fraction bits one at a time and truncates, rather than rounds, any bits
            // left over.
            for (int i = 0; i < 23; i++)
            {
                fValue = fValue * 2;
                int t = (int)fValue;
                mantissa <<= 1;
                mantissa |= t;
                fValue = fValue - t;
            }
            exponent += 127;

            uint num;
            num = sign;
            num <<= 8;
            num |= ((uint)exponent);
            num <<= 23;
            num |= (uint)(mantissa & 0x7FFFFF);

            string result = "";

            for (int i = 0; i < 4; i++)
            {
                string tmp = (num & 0xff).ToString("X");
                num >>= 8;
                while (tmp.Length < 2)
                {
                    tmp = "0" + tmp;
                }
                result += tmp;

            }
            return result;
        }
    }

    [Serializable]
    public class RawSignalData : OIC3700Data
    {
        List<RawChannelSignalData> m_signalDataList = new List<RawChannelSignalData>();

        public List<RawChannelSignalData> SignalDataList
        {
            get
            {
                return m_signalDataList;
            }

            set
            {
                m_signalDataList = value;
            }
        }

        ~RawSignalData()
        {
            Dispose(false);
        }

        /// <summary>
        /// Adds one channel entry for each index from 0 to channelCount-1. A count of 0 leaves the
        /// list empty.
        /// </summary>
        public RawSignalData(int channelCount)
        {
            m_signalDataList.Clear();
            for (int i = 0; i < channelCount; i++)
            {
                m_signalDataList.Add(new RawChannelSignalData(i));
            }
        }

        public RawSignalData(RawSignalData src)
        {
            CopyFrom(src);
        }

        public void CopyFrom(RawSignalData src)
        {
            m_signalDataList.Clear();
            for (int i = 0; i < src.SignalDataList.Count; i++)
            {
                m_signalDataList.Add(new RawChannelSignalData(src.SignalDataList[i]));
            }
        }

        public RawSignalData(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            SerializationInfoEnumerator sEnum = info.GetEnumerator();

            while (sEnum.MoveNext())
            {
                if (sEnum.Current.Name == "SignalDataList")
                {
                    this.SignalDataList = ((List<RawChannelSignalData>)sEnum.Current.Value!);
                }
            }
        }


        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("SignalDataList", SignalDataList);
        }

        /// <summary>
        /// channelIndex must lie within the list, or the List indexer throws
        /// ArgumentOutOfRangeException. The return value is whatever the channel's AddData returns.
        /// </summary>
        public int AddData(int channelIndex, double yValue)
        {
            return m_signalDataList[channelIndex].AddData(yValue);
        }

        /// <summary>
        /// Clears each channel's data but keeps the channel entries, so the channel count stays the
        /// same.
        /// </summary>
        public void Clear()
        {
            for (int s = 0; s < m_signalDataList.Count; s++)
            {
                m_signalDataList[s].Clear();
            }
        }

        /// <summary>
        /// With Disposing true, disposes every non-null channel and then empties the list.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    for (int s = 0; s < m_signalDataList.Count; s++)
                    {
                        if (m_signalDataList[s] != null)
                        {
                            m_signalDataList[s].Dispose();
                        }
                    }
                    m_signalDataList.Clear();
                }
            }
            base.Dispose(Disposing);
        }



    }


}
