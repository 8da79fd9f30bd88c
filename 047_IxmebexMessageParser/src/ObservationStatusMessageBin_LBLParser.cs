using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.LodestarTime;

namespace Ixmebex.MessageParser
{
    public class ObservationStatusMessageBin_LBLParser
    {
        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            var msg = tw.m_data;
            var bOK = true;

            try
            {
                // Offsets follow the layout table below. Time tags are the low 48 bits, and TOV is
                // read as a uint48 from byte 12. A telegram shorter than 32 bytes throws and
                // returns false.
                var obs = new Observation
                {
                    TimeTag = LSTime.TimeObj.GetTeleTime(BitConverter.ToInt64(msg,0) & 0xFFFFFFFFFFFF),
                    TOV = new List<byte>(msg.Skip(12)).GetUInt48(),
                    GroupID = BitConverter.ToUInt32(msg, 18),
                    Address = BitConverter.ToUInt16(msg, 22),
                    Reject = BitConverter.ToUInt16(msg, 06),
                    SoundVelocity = BitConverter.ToSingle(msg, 24),
                    Residual = BitConverter.ToSingle(msg, 28),
                };
                FireDecodeEventHandler(obs);
            }
            catch
            {
                bOK = false;
            }
            return bOK;
        }
        private class Observation : ILblObservation
        {
            /// <summary>
            /// Timestamp for the observation, in Lodestar Time
            /// </summary>
            public DateTime TimeTag { get; set; }
            /// <summary>
            /// Transmit RF Time
            /// </summary>
            public ulong TOV { get; set; }
            public uint GroupID { get; set; }
            public long Address { get; set; }
            public ushort Reject { get; set; } 
            /// <summary>
            /// Whether the rejection flags have been set
            /// </summary>
            public bool IsRejected => (Reject & 0x9000) > 0;
            /// <summary>
            /// Whether the measurement may be incorrected (Acq/Signal)
            /// </summary>
            public bool IsDodgy => (Reject != 0x0000);
            public double Residual { get; set; }
            public double SoundVelocity { get; set; }
        }

        // 0 mod 6,16  StruckLodestarTimeStampTOA  time stamp of acoustic signal detection or type 1 observation
        // 6 mod 6,16  AcceptRejectFlag            reason for rejection
        // 8 mod 6,16  MobileAttitudeHeading       mobile attitude heading as used in line.log
        // 11 mod 3,8  GPIOpulseCounter            the pulse count of connected GPIO device
        // 12 mod 6,16 TimestampOnTransducerTOV    time stamp of acoustic signal leaving the mobile transducer
        // 18 mod 4,16 GroupIdSetOrId              group ID
        // 22 mod 2,16 Address                     address OR axis number
        // 24 mod 4,32,float SoundVelocity         sound velocity used for observation correction
        // 28 mod 4,32 float P1                    first observation parameter residual measurement

        /// <summary>
        /// Static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="ev"> new method to call on decoded message </param>
        public static void SubscribeToDecodeData(Action<ILblObservation> ev)
        {
            DecodeEventHandler += ev;
        }

        /// <summary>
        /// Static method to remove subscribers from the decode event
        /// </summary>
        /// <param name="ev"></param>
        public static void UnsubscribeFromDecodeData(Action<ILblObservation> ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }
        protected void FireDecodeEventHandler(ILblObservation msg)
        {
            DecodeEventHandler?.Invoke(msg);
        }

        /// <summary>
        /// DecodeEvent holds a list of all the objects that are subscribed to the Decode functions
        /// </summary>
        private static event Action<ILblObservation> DecodeEventHandler;
    }
}
