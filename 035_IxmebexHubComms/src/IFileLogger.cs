/*
 * File types, where TEXT and Log are aliases of TextData, and a file logger that writes bytes or
 * text, reports its open state, name and length, and takes its settings from another ILogging.
 */
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public enum EFileType { BinaryData, TextData, HexData, eNone, TEXT = TextData, Log = TextData };

    public interface IFileLogger : ILogging
    {
        void Write(byte[] data);
        void WriteText(string sMsg);
        void WriteLn(string sMsg);

        bool Prefix { get; set; }
        EFileType FileType { get; set; }
        bool IsOpen();
        string Name { get; }
        void SetLogParameters(ILogging il, string suffix="");
        ulong GetLength();
    }
}
