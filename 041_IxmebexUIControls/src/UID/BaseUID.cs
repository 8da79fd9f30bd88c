// Ixmebex.UID: the unique identifiers of the job model (reference frames, devices, observations
// and data objects). EObservationType and EObservationSubType live in 051 (PageInterfaces);
// CommonTime is named under Ixmebex.Helpers by its callers.
using System;
using System.Threading;
using System.Xml;

namespace Ixmebex.UID
{
    /// <summary>
    /// A UID is a 64-bit value tagged with its kind (the class). Two UIDs are equal when their
    /// values match and one kind derives from the other, so a plain ReferenceFrameUID finds a
    /// ShipReferenceFrameUID of the same value.
    /// </summary>
    [Serializable]
    public class BaseUID
    {
        private static long s_LastValue = DateTime.UtcNow.Ticks;

        public long Value { get; set; }

        /// <summary>A new UID with a value unique in this process.</summary>
        public BaseUID()
        {
            Value = Interlocked.Increment(ref s_LastValue);
        }

        public BaseUID(long value)
        {
            Value = value;
        }

        public override bool Equals(object obj)
        {
            BaseUID other = obj as BaseUID;
            if (ReferenceEquals(other, null) || other.Value != Value)
            {
                return false;
            }
            Type mine = GetType(), its = other.GetType();
            return mine.IsAssignableFrom(its) || its.IsAssignableFrom(mine);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(BaseUID a, BaseUID b)
        {
            if (ReferenceEquals(a, null))
            {
                return ReferenceEquals(b, null);
            }
            return a.Equals(b);
        }

        public static bool operator !=(BaseUID a, BaseUID b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return GetType().Name + ":" + Value;
        }

        /// <summary>
        /// Writes the UID as a child element named sName holding its type and value. A null UID
        /// writes an element without them, which loads back as null.
        /// </summary>
        public static void SaveUIDToXML(ref XmlDocument doc, ref XmlElement e, string sName, BaseUID uid)
        {
            XmlElement uidElement = doc.CreateElement(sName);
            if (!ReferenceEquals(uid, null))
            {
                uidElement.SetAttribute("Type", uid.GetType().FullName);
                uidElement.SetAttribute("Value", uid.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            e.AppendChild(uidElement);
        }

        /// <summary>Reads back what SaveUIDToXML wrote; null when absent or unreadable.</summary>
        public static BaseUID LoadUIDFromXML(XmlElement e, string sName)
        {
            XmlElement uidElement = e?[sName];
            if (uidElement == null || !uidElement.HasAttribute("Type") || !uidElement.HasAttribute("Value"))
            {
                return null;
            }
            Type type = typeof(BaseUID).Assembly.GetType(uidElement.GetAttribute("Type"));
            long value;
            if (type == null || !typeof(BaseUID).IsAssignableFrom(type)
                || !long.TryParse(uidElement.GetAttribute("Value"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return null;
            }
            BaseUID uid = (BaseUID)Activator.CreateInstance(type);
            uid.Value = value;
            return uid;
        }
    }

    [Serializable] public class DataObjectUID : BaseUID { public DataObjectUID() { } }
    [Serializable] public class ObservationUID : BaseUID { public ObservationUID() { } public ObservationUID(long value) : base(value) { } }

    [Serializable] public class ReferenceFrameUID : BaseUID { public ReferenceFrameUID() { } public ReferenceFrameUID(long value) : base(value) { } }
    [Serializable] public class WorldReferenceFrameUID : ReferenceFrameUID { public WorldReferenceFrameUID() { } }
    [Serializable] public class ArrayReferenceFrameUID : ReferenceFrameUID { public ArrayReferenceFrameUID() { } }

    /// <summary>A vessel or structure that carries devices.</summary>
    [Serializable] public class VehicleReferenceFrameUID : ReferenceFrameUID { public VehicleReferenceFrameUID() { } public VehicleReferenceFrameUID(long value) : base(value) { } }
    [Serializable] public class RigReferenceFrameUID : VehicleReferenceFrameUID { public RigReferenceFrameUID() { } }
    [Serializable] public class ShipReferenceFrameUID : VehicleReferenceFrameUID { public ShipReferenceFrameUID() { } }
    [Serializable] public class ROVReferenceFrameUID : VehicleReferenceFrameUID { public ROVReferenceFrameUID() { } }
    [Serializable] public class StructureReferenceFrameUID : VehicleReferenceFrameUID { public StructureReferenceFrameUID() { } public StructureReferenceFrameUID(long value) : base(value) { } }

    /// <summary>A device mounted on a vehicle.</summary>
    [Serializable] public class DeviceUID : ReferenceFrameUID { public DeviceUID() { } public DeviceUID(long value) : base(value) { } }
    [Serializable] public class BeaconDeviceUID : DeviceUID { public BeaconDeviceUID() { } }
    [Serializable] public class PositionDeviceUID : DeviceUID { public PositionDeviceUID() { } }
    [Serializable] public class HeadingDeviceUID : DeviceUID { public HeadingDeviceUID() { } }
    [Serializable] public class PitchRollDeviceUID : DeviceUID { public PitchRollDeviceUID() { } }
    [Serializable] public class TransceiverDeviceUID : DeviceUID { public TransceiverDeviceUID() { } }
    [Serializable] public class NavControllerDeviceUID : DeviceUID { public NavControllerDeviceUID() { } }
    [Serializable] public class TODDeviceUID : DeviceUID { public TODDeviceUID() { } }
    [Serializable] public class PANDeviceUID : DeviceUID { public PANDeviceUID() { } }
    [Serializable] public class INSDeviceUID : DeviceUID { public INSDeviceUID() { } }
    [Serializable] public class DepthDeviceUID : DeviceUID { public DepthDeviceUID() { } }
}

namespace Ixmebex.Helpers
{
    /// <summary>A UTC time stamp of an observation.</summary>
    [Serializable]
    public class CommonTime
    {
        public static readonly CommonTime MinValue = new CommonTime(System.DateTime.MinValue);

        public System.DateTime DateTime { get; }

        public long Ticks => DateTime.Ticks;

        public CommonTime(System.DateTime dateTime)
        {
            DateTime = dateTime;
        }

        public override string ToString()
        {
            return DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        public string ToString(string format)
        {
            return DateTime.ToString(format);
        }
    }
}
