/*
 * Declares an internal parser type that adds no parameters, pattern or decoding of its own.
 */
namespace Ixmebex.MessageParser
{
    internal class DvlAsonDv_Parser : TelegramParser
    {
        public DvlAsonDv_Parser()
        {
        }
    }
}
