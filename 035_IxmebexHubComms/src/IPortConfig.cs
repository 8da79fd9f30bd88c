/*
 * Configuration for one hub port: name, stream format, log and format flags, column width and a
 * Uid. Flags can be read whole, replaced, or tested and toggled one bit at a time through the
 * overloaded CheckFlag and UpdateFlag. GetIFormat and CreateConnection hand out the port's format
 * object and a connection for it, and UpdateDetails and SetConfig fill the settings from another
 * configuration or from an IXmlSave.
 */
using System.Xml.Serialization;
using Ixmebex.Helpers;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public interface IPortConfig : ILogging
    {
        string Name { get; set; }
        StreamFormat GetFormat();
        void SetFormat(StreamFormat sf);
        LogFlags GetLogFlags();
        void SetLogFlags(LogFlags f);
        ushort MaxColumns { get; set; }
        bool Enabled { get; }
        bool Protected { get; }
        bool IsType(StreamFormat sf);
        string GetSummary();
        bool CheckFlag(LogFlags lf);
        void UpdateFlag(LogFlags lf, bool bSet);
        bool UpdateDetails(IPortConfig pc);
        FormatFlags GetFormatFlags();
        void SetFormatFlags(FormatFlags f);
        bool CheckFlag(FormatFlags ff);
        void UpdateFlag(FormatFlags ff, bool bSet);
        IBaseFormat GetIFormat();
        IConnection CreateConnection();

        void SetConfig(IXmlSave xs);
        ushort Uid { get; }
    }
}
