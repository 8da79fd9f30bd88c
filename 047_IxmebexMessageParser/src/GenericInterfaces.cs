using Ixmebex.A5Wrapper;
using Ixmebex.LodestarTime;
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public interface ITelegramParser
    {
        string GetParam(string name);
        List<byte> GetParamAsBytes(string name);

        List<CmdParams> ParamList { get; }
        /// <summary>
        /// The parameter is named for time since update and returns a 64-bit value.
        /// </summary>
        long I64GetParam(string timesinceupdate);
        double DGetParam(string stddev);
        /// <summary>
        /// Try forms report absence through the bool instead of a default value.
        /// </summary>
        bool TryGetUInt16(string name, out ushort retVal);
        bool TryGetDouble(string name, out double retVal);
    }

    /// <summary>
    /// Delivers the parser with its values and the wrapper used for XML iteration.
    /// </summary>
    public delegate void MessageParserDecodedDelegate(TelegramParser tp, TelegramWrapper tw);

    public interface IMessageParsedData
    {
        /// <summary>
        /// Container for parsed packet data
        /// </summary>
        TelegramParser ParsedData { get; }

        /// <summary>
        /// Provides XML iterator functionality
        /// </summary>
        TelegramWrapper ProtocolParsedData { get; }
    }

    /// <summary>
    /// All binning related protocol messages derive from this interface.
    /// </summary>
    public interface INavMessage
    {
        /// <summary>
        /// Message count in bins
        /// </summary>
        long MessageCounter { get; }
    }

    /// <summary>
    /// All NAV_* binning processors derive from this interface.
    /// </summary>
    interface IProcessNavMessage
    {
        /// <summary>
        /// Message count in bins
        /// </summary>
        long MessageCounter { set; }
    }

    /// <summary>
    /// A single byte, matching the LeverArm value read from the message.
    /// </summary>
    public interface IGGAMessage
    {
        long MessageCounter { get; }
        /// <summary>
        /// A zero lever arm is a signal to fall back, not a zero offset.
        /// </summary>
        byte LeverArm { get; }                            // zero means use ldp
    }
}
