/*
 * Holds one chassis's addresses: a main PIC address, a comms address and two detector addresses,
 * plus an enable flag and which chassis slot it is. Instances come from built-in defaults, from
 * hex strings, from another instance or from serialized data. GetObjectData and the serialization
 * constructor must use the same keys, and both hand the base class its part first.
 */
using System;
using System.Runtime.Serialization;

namespace SyviRix
{
    [Serializable]
    public class ChassisConfig : CommonUtils.OIC3700Data
    {
        public enum ChassisType
        {
            Primary,
            Auxiliary1,
            Auxiliary2,
        }
        private bool m_bEnable;
        private byte m_mainPicAddress;
        private byte m_commAddress;
        /// <summary>
        /// Each constructor except the serialization one creates this with two entries. The
        /// serialization constructor takes whatever array was stored.
        /// </summary>
        private byte[] m_detectorAddresses;
        private ChassisType m_eChassisType;

        public bool Enable{ get {return m_bEnable; } set {m_bEnable = value;} }
        public byte MainPicAddress { get { return m_mainPicAddress; } set { m_mainPicAddress = value; } }
        public byte CommAddress { get { return m_commAddress; } set { m_commAddress = value; } }
        public byte[] DetectorAddresses { get { return m_detectorAddresses; } set { m_detectorAddresses = value; } }

        public ChassisType ChassisName { get { return m_eChassisType; } set { m_eChassisType = value; } }
        
        public ChassisConfig ()
        {
            m_detectorAddresses = new byte[2];
            Enable = true;
            ChassisName = ChassisType.Primary;
            // Convert.ToByte with base 16 accepts the 0x prefix, so "0x15" parses to 21.
            MainPicAddress = System.Convert.ToByte(@"0x15", 16);
            CommAddress = System.Convert.ToByte(@"0x18", 16);
            DetectorAddresses[0] = System.Convert.ToByte(@"0x25", 16);
            DetectorAddresses[1] = System.Convert.ToByte(@"0x26", 16);
        }

        /// <summary>
        /// Each address string is parsed as hexadecimal, with or without a 0x prefix. Text that is
        /// not hex throws FormatException, and a value above 0xFF, such as "0x100", throws
        /// OverflowException.
        /// </summary>
        public ChassisConfig(bool bEnable,ChassisType eChassis, string btMainPic, string btComm, string btDetector1, string btDetector2)
        {
            m_detectorAddresses = new byte[2];
            Enable = bEnable;
            ChassisName = eChassis;
            MainPicAddress = System.Convert.ToByte(btMainPic, 16);
            CommAddress = System.Convert.ToByte(btComm, 16);
            DetectorAddresses[0] = System.Convert.ToByte(btDetector1, 16);
            DetectorAddresses[1] = System.Convert.ToByte(btDetector2, 16);
        }
        public ChassisConfig(ChassisConfig copyFrom)
        {
            // CopyFrom writes into indexes 0 and 1 of this object's own array, so the array must
            // exist before it is called.
            m_detectorAddresses = new byte[2];
            CopyFrom(copyFrom);
        }
        public void CopyFrom(ChassisConfig copyFrom)
        {
            base.CopyFrom(copyFrom);

            Enable = copyFrom.Enable;
            ChassisName = copyFrom.ChassisName;
            MainPicAddress = copyFrom.MainPicAddress;
            CommAddress = copyFrom.CommAddress;
            // Copying the two bytes, rather than the array reference, keeps this object's array
            // apart from the source's, so later edits to one leave the other alone.
            DetectorAddresses[0] = copyFrom.DetectorAddresses[0];
            DetectorAddresses[1] = copyFrom.DetectorAddresses[1];
        }


        /// <summary>
        /// Runs instead of the parameterless constructor, so DetectorAddresses is whatever array
        /// was stored rather than one allocated here.
        /// </summary>
        public ChassisConfig(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
           Enable = (bool)info.GetValue("Enable", typeof(bool));
           ChassisName = (ChassisType)info.GetValue("ChassisName", typeof(ChassisType));
           MainPicAddress = (byte)info.GetValue("MainPicAddress", typeof(byte));
           CommAddress = (byte)info.GetValue("CommAddress", typeof(byte));
           DetectorAddresses = (byte[])info.GetValue("DetectorAddresses", typeof(byte[]));
        }
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("Enable", Enable);
            sInfo.AddValue("ChassisName", ChassisName);
            sInfo.AddValue("MainPicAddress", MainPicAddress);
            sInfo.AddValue("CommAddress", CommAddress);
            sInfo.AddValue("DetectorAddresses", DetectorAddresses);
        }
    }
}
