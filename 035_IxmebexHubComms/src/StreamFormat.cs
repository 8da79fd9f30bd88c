using System;

namespace Ixmebex.HubComms
{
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
        EshBinary = Nsh | SfBinary | Esh,
        FilterFormat = (ASCII | ByteStuffed | A5 | Multiplex | SfBinary),
    }
}
