/*
 * Defines the three-parameter layout registered in ParseBytes for pass-through telegrams: the
 * source port, the destination port and the carried data. PassThroughBin_Parser fills this layout
 * when a binary pass-through telegram arrives.
 */
using System.Collections.Generic;
using Ixmebex.A5Wrapper;
using Ixmebex.PageInterfaces;
using Ixmebex.HubHelper;

namespace Ixmebex.MessageParser
{
    internal class PassThrough_Parser : TelegramParser
    {

        /// <summary>
        /// PassThrough - 222
        /// </summary>
        public PassThrough_Parser()
            : base()
        {
            ParamList = new List<CmdParams>
            {
                new CmdParams(  "SourcePort"),
                new CmdParams(  "DestinationPort"),
                new CmdParams(  "Data")
            };
        }
    }
}
