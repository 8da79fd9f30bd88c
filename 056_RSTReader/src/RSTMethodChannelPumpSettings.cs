/*
 * Holds the pump settings of one chassis in a method and carries them through defaults, copying,
 * .NET binary serialization and the named exchange in ExchangeData. Unlike the channel sections,
 * its name comes from a zero-based chassis index. That index is also stored in a field that
 * serialization and CopyFrom keep but ExchangeData does not write, so in the section text the
 * chassis shows only in the section name.
 */
using System;
using System.Runtime.Serialization;

namespace RSTReader
{
    /// <summary>
    /// Pump settings of one chassis (primary or auxiliary) in a method: pump speed while the run
    /// starts and after it ends, and how long the pump runs at each end.
    /// </summary>
    [Serializable]
    public class RSTMethodChannelPumpSettings : RSTSection
    {
        /// <summary>
        /// Kept outside Initialize, so resetting the other fields leaves the chassis number in
        /// place.
        /// </summary>
        private int m_nChassisIndex;
        private string m_strName;
        private bool m_bEnabled;
        private int m_nAtStartPumpSpeed;
        private int m_nAtEndPumpSpeed;
        private DateTime m_dtAtStartPumpTime;
        private DateTime m_dtRunPumpAtEndWaitingTime;

        public int ChassisIndex { get { return m_nChassisIndex; } set { m_nChassisIndex = value; } }
        public string Name { get { return m_strName; } set { m_strName = value; } }
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
        public int AtStartPumpSpeed { get { return m_nAtStartPumpSpeed; } set { m_nAtStartPumpSpeed = value; } }
        public int AtEndPumpSpeed { get { return m_nAtEndPumpSpeed; } set { m_nAtEndPumpSpeed = value; } }
        // Only the time of day is used (HH:mm:ss).
        public DateTime AtStartPumpTime { get { return m_dtAtStartPumpTime; } set { m_dtAtStartPumpTime = value; } }
        public DateTime RunPumpAtEndWaitingTime { get { return m_dtRunPumpAtEndWaitingTime; } set { m_dtRunPumpAtEndWaitingTime = value; } }

        /// <summary>
        /// Sets the chassis index after Initialize; for index 1 the section becomes
        /// [Method.Chassis_2].
        /// </summary>
        public RSTMethodChannelPumpSettings(int chassisIndex)
            : base(GetSectionName(chassisIndex))
        {
            Initialize();
            m_nChassisIndex = chassisIndex;
        }

        /// <summary>
        /// Copies the section name and then every field, including ChassisIndex, without running
        /// Initialize.
        /// </summary>
        public RSTMethodChannelPumpSettings(RSTMethodChannelPumpSettings src)
            : base(src.SectionName)
        {
            CopyFrom(src);
        }

        public RSTMethodChannelPumpSettings(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            ChassisIndex = info.GetInt32("ChassisIndex");
            Name = info.GetString("Name");
            Enabled = info.GetBoolean("Enabled");
            AtStartPumpSpeed = info.GetInt32("AtStartPumpSpeed");
            AtEndPumpSpeed = info.GetInt32("AtEndPumpSpeed");
            // Both times are read back as full DateTime values, with the date included.
            AtStartPumpTime = info.GetDateTime("AtStartPumpTime");
            RunPumpAtEndWaitingTime = info.GetDateTime("RunPumpAtEndWaitingTime");
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("ChassisIndex", ChassisIndex);
            sInfo.AddValue("Name", Name);
            sInfo.AddValue("Enabled", Enabled);
            sInfo.AddValue("AtStartPumpSpeed", AtStartPumpSpeed);
            sInfo.AddValue("AtEndPumpSpeed", AtEndPumpSpeed);
            sInfo.AddValue("AtStartPumpTime", AtStartPumpTime);
            sInfo.AddValue("RunPumpAtEndWaitingTime", RunPumpAtEndWaitingTime);
        }

        public static string GetSectionName(int chassisIndex)
        {
            // Index 0 gives [Method.Chassis_1]; the brackets are part of the returned name.
            return "[Method.Chassis_" + (chassisIndex + 1).ToString() + "]";
        }

        public override void Initialize()
        {
            base.Initialize();
            m_strName = "";
            // Enabled starts true here, unlike the flags of the other method sections, and both
            // speeds start at zero.
            m_bEnabled = true;
            m_nAtStartPumpSpeed = 0;
            m_nAtEndPumpSpeed = 0;
            // DateTime.Today is midnight of the current date, so both times start as 00:00:00 in
            // their time of day.
            m_dtAtStartPumpTime = DateTime.Today;
            m_dtRunPumpAtEndWaitingTime = DateTime.Today;
        }

        public void CopyFrom(RSTMethodChannelPumpSettings src)
        {
            base.CopyFrom(src);
            ChassisIndex = src.ChassisIndex;
            Name = src.Name;
            Enabled = src.Enabled;
            AtStartPumpSpeed = src.AtStartPumpSpeed;
            AtEndPumpSpeed = src.AtEndPumpSpeed;
            AtStartPumpTime = src.AtStartPumpTime;
            RunPumpAtEndWaitingTime = src.RunPumpAtEndWaitingTime;
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            // ChassisIndex is absent from this list; the six named properties follow the base
            // data.
            ExchangeData(direction, "Name");
            ExchangeData(direction, "Enabled");
            ExchangeData(direction, "AtStartPumpSpeed");
            ExchangeData(direction, "AtEndPumpSpeed");
            ExchangeData(direction, "AtStartPumpTime");
            ExchangeData(direction, "RunPumpAtEndWaitingTime");
        }
    }
}
