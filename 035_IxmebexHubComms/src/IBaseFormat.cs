/*
 * Format settings that every stream format exposes: which terminator bytes end a telegram, an
 * optional telegram filter set from a configuration string, and FormatFlags bits that can be read,
 * replaced or toggled one at a time.
 */
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public interface IBaseFormat
    {
        StreamFormat Format { get; }
        bool StripEmptyTelegrams { get; }
        string FilterPath { get; set; }
        byte[] GetTerminators();
        bool SetTerminators(byte[] bT);
        bool IsTerminator(byte b);
        bool HasFilter();
        ITgFilter GetFilter();
        string GetFilterConfiguration();
        bool SetFilter(string filter);
        FormatFlags GetFormatFlags();
        bool SetFormatFlags(FormatFlags f);
        bool CheckFlag(FormatFlags ff);
        void UpdateFlag(FormatFlags ff, bool bSet);
    }
}
