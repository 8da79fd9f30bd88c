/*
 * Declares an internal parser type that adds no parameters, pattern or decoding of its own.
 */
namespace Ixmebex.MessageParser
{
    internal class DVLPDxData_Parser : TelegramParser
    {
        public DVLPDxData_Parser()
        {
        }
    }
}
