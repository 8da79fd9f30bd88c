using System;

namespace Ixmebex.HubComms
{
    /// <summary>
    /// Base formats are single bits, and the Nsh and Esh variants add their bit to a base format.
    /// </summary>
    [Flags]
    public enum StreamFormat
    {
        ASCII = 0x01,
        ByteStuffed = 0x02,
        A5 = 0x04,
        Multiplex = 0x08,
        SfBinary = 0x10,
        Nsh = 0x20,
        NshASCII = ASCII | Nsh,
        NshMultiplex = Nsh | Multiplex,
        NshBinary = Nsh | SfBinary,
        Esh = 0x40,
        EshAscii = ASCII | Esh,
        /// <summary>
        /// EshBinary (0x70) also carries the Nsh bit, so a test for Nsh matches it, unlike EshAscii
        /// (0x41).
        /// </summary>
        EshBinary = Nsh | SfBinary | Esh,
        /// <summary>
        /// FilterFormat is 0x1F, covering the five base formats but not the Nsh or Esh bits.
        /// </summary>
        FilterFormat = (ASCII | ByteStuffed | A5 | Multiplex | SfBinary),
        // names the other parts use for the same formats
        Ascii = ASCII,
        NshAscii = NshASCII,
        NshLsStuffed = Nsh | ByteStuffed,
        // the internal hub ports: telegrams framed with their length (the A5 frame that the clients send)
        LengthEncodedTelegram = A5,
        eSPRINT = A5,
        SF_NMEA = ASCII,
        eAscii = ASCII,
        eA5 = A5,
        eByteStuffed = ByteStuffed,
        eMultiplex = Multiplex,
        eSFBinary = SfBinary,
        eNSHAscii = NshASCII,
        eNSHBinary = NshBinary,
        eFormat = FilterFormat,
    }
}
