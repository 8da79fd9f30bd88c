/*
 * Parses a fixed-width %D sensor record, keeping depth, sound velocity, the validity code and the
 * data type digit. It raises a static event after each successful base Decode. Most fields in the
 * regex only fix the layout and are not kept. The out overload of DGetParam scales depth and sound
 * velocity and clears bValid unless the data type digit reads as 0.
 */
using System.Collections.Generic;

namespace Ixmebex.MessageParser
{
    public class TritechWinsonDepth_Parser : TelegramParser
    {
        public TritechWinsonDepth_Parser()
        {
            ParamList = new List<CmdParams>();
            ParamList.Add(new CmdParams("Depth"));
            ParamList.Add(new CmdParams("SoundVelocity"));
            ParamList.Add(new CmdParams("DataValidity"));
            ParamList.Add(new CmdParams("DataTypeInHex"));

            // Fields have fixed widths and no separators, so values are found by position; hex
            // fields also accept lowercase through IgnoreCase.
            ConfigureDecoder(@"(\%D" +
                @"(?<NoOfBytesInHex>[A-F0-9]{4})" +
                @"(?<SlotNoInHex>[A-F0-9]{2})" +
                @"(?<SourceTypeInHex>[A-F0-9]{2})" +
                @"(?<DataReplyModeInHex>[A-F0-9]{1})" +
                @"(?<DataTypeInHex>[A-F0-9]{1})" +
                @"(?<InternalTemp>[+-]{1}[0-9]{5})" +
                @"(?<DgiQPressure>[0-9]{10})" +
                @"(?<DgiQTemp>[+-]{1}[0-9]{5})" +
                @"(?<RawDgiQPressure>[0-9]{10})" +
                @"(?<RawDgiQTemp>[0-9]{10})" +
                @"(?<LocalOscillatorCalibration>[+-]{1}[0-9]{5})" +
                @"(?<Conductivity>[0-9]{5})" +
                @"(?<ConductivityTemp>[+-]{1}[0-9]{5})" +
                @"(?<ConductivitySalinity>[0-9]{5})" +
                @"(?<SoundVelocity>[0-9]{5})" +
                @"(?<Altimeter>[+-]{1}[0-9]{10})" +
                @"(?<DataValidity>[0-9]{3})" +
                @"(?<Depth>[+-]{1}[0-9]{10})" +
                @"(?<Hour>[0-9]{2})" +
                @"(?<Minute>[0-9]{2})" +
                @"(?<Seconds>[0-9]{2})" +
                @"(?<Milliseconds>[0-9]{2})" +
                @")");
        }

        public override bool Decode(ref A5Wrapper.TelegramWrapper tw)
        {
            bool ret = base.Decode(ref tw);

            if (ret == true)
            {
                this.FireDecodeEventHandler(tw);
            }

            return ret;
        }

        #region Event Function Section

        static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
                DecodeEventHandler -= ev;
        }

        private void FireDecodeEventHandler(A5Wrapper.TelegramWrapper tw)
        {
            DecodeEventHandler?.Invoke(this, tw);
        }

        #endregion

        #region Public Access Methods

        /// <summary>
        /// Only this overload scales; the one-argument DGetParam inherited from the base returns
        /// the raw field.
        /// </summary>
        public override double DGetParam(string sName, out bool bValid)
        {
            double dRet;
            switch (sName)
            {
                case "Depth":
                    dRet = base.DGetParam(sName, out bValid);
                    if (bValid == false) break;
                    // Depth "+0000012345" parses to 12345 and scales to 12.345.
                    dRet = dRet * 0.001; 
                    break;
                case "SoundVelocity":
                    dRet = base.DGetParam(sName, out bValid);
                    if (bValid == false) break;
                    // SoundVelocity "15001" scales to 1500.1.
                    dRet = dRet * 0.1; 
                    break;
                default:
                    dRet = base.DGetParam(sName, out bValid);
                    break;
            }
            if (bValid == true)
            {
                // Even a value that parsed is reported invalid when DataTypeInHex is nonzero. A
                // missing data type reads as 0 through I64GetParam and keeps the value valid.
                bValid = (I64GetParam("DataTypeInHex") == 0);
            }
            return dRet;
        }
        #endregion
    }
}
