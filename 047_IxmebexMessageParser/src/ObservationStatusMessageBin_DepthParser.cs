using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    public class ObservationStatusMessageBin_DepthParser
    {
        /// <summary>
        /// Static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="ev"> new method to call on decoded message </param>
        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        /// <summary>
        /// Static method to remove subscribers from the decode event
        /// </summary>
        /// <param name="ev"></param>
        public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }
        protected void FireDecodeEventHandler(TelegramParser tp, TelegramWrapper tw)
        {
            DecodeEventHandler?.Invoke(tp, tw);
        }


        /// <summary>
        /// The layout is a time tag, a uint16 reject field, a float32 Mahalanobis-style value, a
        /// one-byte depth type and a float32 residual, 17 bytes in total.
        /// </summary>
        static ObservationStatusMessageBin_DepthParser()
        {
            var packFormat = new List<Tuple<int, int, string>>()
            {
                new Tuple<int, int, string>(00, 6, "uint48"),
                new Tuple<int, int, string>(06, 2, "uint16"),
                new Tuple<int, int, string>(08, 4, "float32"),
                new Tuple<int, int, string>(12, 1, "uint8"),
                new Tuple<int, int, string>(13, 4, "float32")
            };

            s_pack = packFormat.ToArray();
        }

        private static readonly Tuple<int, int, string>[] s_pack;

        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            byte[] msg = tw.m_data;
            bool bOK = true;

            try
            {
                // The loop stops at the first field the telegram is too short for.
                for (int nIndex = 0; (nIndex < s_pack.Length) && bOK; nIndex++)
                {
                    var item = s_pack[nIndex];
                    var lMsgPart = msg.ByteArrayToList(item.Item1, item.Item2);
                    if (lMsgPart != null)
                    {
                        tp.ParamList[nIndex].m_sValue = lMsgPart.DecodeHelper(item.Item3);
                        tp.ParamList[nIndex].m_byValue = lMsgPart;
                        tp.ParamList[nIndex].m_bSet = true;
                    }
                    else
                    {
                        bOK = false;
                    }
                }
                if (bOK)
                {
                    // The fixed tag lets subscribers tell this observation apart, since all
                    // observation parsers share the parameter names.
                    tp.ParamList[5].m_sValue = "obStPDEPTH";
                    UtilFunctions.SetAllTrue(tp);
                    FireDecodeEventHandler(tp, tw);
                }
            }
            catch
            {
                bOK = false;
            }
            return bOK;
        }

        /// <summary>
        /// DecodeEvent holds a list of all the objects that are subscribed to the Decode functions
        /// </summary>
        private static event MessageParserDecodedDelegate DecodeEventHandler;
    }
}
