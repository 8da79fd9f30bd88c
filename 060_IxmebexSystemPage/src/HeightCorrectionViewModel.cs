using System.Runtime.CompilerServices;

using Ixmebex.HubHelper;

namespace Ixmebex.SystemPage
{
    public interface ISystemCfgHardwareCheck
    {
        // any code that can test and get the hardware type Lodestar 0 V1, Lodestar 0/0+ V2/(V3),Lodestar MAX V3,Lodestar 1K etc.
        LodestarHardwareVersionType HardwareVersionType { get; }
        string FirmwareVersion { get; }
    }

    /// <summary>
    /// V2 has value zero and is the enum default, so an unset or uninitialised field reads as V2
    /// rather than unknown.
    /// </summary>
    public enum LodestarHardwareVersionType
    {
        V2, // Surface or 1/2K/2.5K
        V3
    }
}
