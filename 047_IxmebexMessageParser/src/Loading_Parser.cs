using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Loading message parser
    /// </summary>
    public class Loading_Parser : TelegramParser
    {
        public Loading_Parser()
        {
            ParamList = new List<CmdParams>
                {    
                    new CmdParams("Cpu")
                }
            ;
            // The pattern is configured, but Decode below bypasses it.
            ConfigureDecoder(@"CPU (?<Cpu>[0-9.]+)");
        }


        /// <summary>
        /// Static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="act"> method to call on </param>
        public static void SubscribeToSystemMsg(Func<string, bool> act)
        {
            ActSysMsg += act;
        }

        /// <summary>
        /// Static method to remove subscribers from the decode event
        /// </summary>
        /// <param name="act"> Decode function to remove </param>
        public static void UnsubscribeToSystemMsg(Func<string, bool> act)
        {
            if (ActSysMsg != null)
            {
                ActSysMsg -= act;
            }
        }

        private static bool FireSysMsg(string sMsg)
        {
            bool bOK = false;

            if (ActSysMsg != null)
            {
                // The result comes from the last subscriber only.
                bOK = ActSysMsg(sMsg);
            }
            return bOK;
        }

        #region SpecificDecode
        /// <summary>
        /// Override the base decode method to handle the loading message
        /// </summary>
        /// <param name="tw"></param>
        public override bool Decode(ref TelegramWrapper tw)
        {
            // The whole telegram is passed as ASCII text. Without subscribers this returns false,
            // so the telegram counts as failed.
            return FireSysMsg(Encoding.ASCII.GetString(tw.m_data));
        }
        #endregion

        /// <summary>
        /// Loading event allows for classes to subscribe to loading messages
        /// </summary>
        private static event Func<string, bool> ActSysMsg;
    }
}
