/*
 * Turns a binary DVL observation telegram into an IDvlObservation and hands it to static Action
 * subscribers. Decode wraps FireDvlObservation in a try, so a short buffer or a throwing
 * subscriber becomes a false result. With no subscribers nothing is parsed, and Decode returns
 * true for any buffer, including a short one. The helpers map the type byte to a DvlMessageType
 * and split four bytes of beam flags into one BeamRejections value per beam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.A5Wrapper;
using Ixmebex.LodestarTime;

namespace Ixmebex.MessageParser
{
    public class ObservationStatusMessageBin_DVLParser
    {
        /// <summary>
        /// Static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="act"> new method to call on decoded message </param>
        public static void SubscribeToDvlObservation(Action<IDvlObservation> act)
        {
            DvlObservation += act;
        }

        /// <summary>
        /// Static method to remove subscribers from the decode event
        /// </summary>
        /// <param name="act"></param>
        public static void UnsubscribeFromDvlObservation(Action<IDvlObservation> act)
        {
            if (DvlObservation != null)
            {
                DvlObservation -= act;
            }
        }
        private static void FireDvlObservation(byte[] msg)
        {
            // This check runs before any byte is read, so a telegram is only parsed and
            // length-checked when someone is listening.
            if (DvlObservation == null)
            {
                return;
            }
            // The time tag is the low 48 bits (six bytes) of the first 8 bytes. Byte 19 is the message type,
            // offset 20 is sound velocity, 24–36 are four beam residuals, offset 6 is the uint16
            // reject word and 40–43 are the per-beam flags. A telegram shorter than 44 bytes
            // throws, and Decode returns false.
            var observation = new Observation(
                LSTime.TimeObj.GetTeleTime(BitConverter.ToInt64(msg, 0) & 0xFFFFFFFFFFFF),
                ConvertMessageTypeFromByte(msg[19]),
                BitConverter.ToSingle(msg, 20),
                new[]
                {
                    BitConverter.ToSingle(msg, 24),
                    BitConverter.ToSingle(msg, 28),
                    BitConverter.ToSingle(msg, 32),
                    BitConverter.ToSingle(msg, 36)
                },
                BitConverter.ToUInt16(msg, 6),
                GetBeamRejectionFlags(msg, 40));
            // Handlers run synchronously on the decoding thread, in subscription order.
            DvlObservation(observation);
        }

        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            var msg = tw.m_data;
            var bOK = true;

            try
            {
                FireDvlObservation(msg);
            }
            catch
            {
                bOK = false;
            }
            return bOK;
        }

        /// <summary>
        /// The segment throws when fewer than four bytes remain after offset. With the offset of 40
        /// used above, the buffer needs at least 44 bytes. Index i in the result is beam i.
        /// </summary>
        private static BeamRejections[] GetBeamRejectionFlags(byte[] msg, int offset)
        {
            var rejectionFlags = new ArraySegment<byte>(msg, offset, 4);
            return new[]
            {
                ExtractRejectionFlags(0, rejectionFlags),
                ExtractRejectionFlags(1, rejectionFlags),
                ExtractRejectionFlags(2, rejectionFlags),
                ExtractRejectionFlags(3, rejectionFlags),
            };
        }

        /// <summary>
        /// Each of the four bytes carries two flags per beam: bit i for one reason and bit i + 4
        /// for another. For example, with i = 2 and rejectionFlags[0] = 0x44, bits 2 and 6 are set,
        /// giving Control | BadOrDisabled. The flags combine, so one beam can report several
        /// reasons.
        /// </summary>
        private static BeamRejections ExtractRejectionFlags(int i, IReadOnlyList<byte> rejectionFlags)
        {
            BeamRejections ret = BeamRejections.None;
            // highByte
            if ((rejectionFlags[0] & (1 << i)) > 0)
            {
                ret |= BeamRejections.Control;
            }
            if ((rejectionFlags[0] & (1 << (i + 4))) > 0)
            {
                ret |= BeamRejections.BadOrDisabled;
            }
            // middle
            if ((rejectionFlags[1] & (1 << i)) > 0)
            {
                ret |= BeamRejections.TimedOut;
            }
            if ((rejectionFlags[1] & (1 << (i + 4))) > 0)
            {
                ret |= BeamRejections.VelocityChangeUnreasonable;
            }
            // lowByte
            if ((rejectionFlags[2] & (1 << i)) > 0)
            {
                ret |= BeamRejections.CrossCorrelationLow;
            }
            if ((rejectionFlags[2] & (1 << (i + 4))) > 0)
            {
                ret |= BeamRejections.SignalToNoiseLow;
            }
            if ((rejectionFlags[3] & (1 << i)) > 0)
            {
                ret |= BeamRejections.SignalLevelLow;
            }
            if ((rejectionFlags[3] & (1 << (i + 4))) > 0)
            {
                ret |= BeamRejections.VelocityErrorHigh;
            }
            return ret;
        }
        private static DvlMessageType ConvertMessageTypeFromByte(byte msgType)
        {
            // Bit 0x40 is tested first and overrides the low bits, so 0x53 maps to AsondvWater
            // rather than ASONDV.
            if ((msgType & 0x40) == 0x40)
            {
                return DvlMessageType.AsondvWater;
            }
            // Only the low five bits select the type, so 0x22 maps to PD0. Any value not listed
            // gives None.
            switch (msgType & 0x1F)
            {
                case 0x00: return DvlMessageType.PD4;
                case 0x01: return DvlMessageType.PD5;
                case 0x02: return DvlMessageType.PD0;
                case 0x08: return DvlMessageType.LinkQuestPD4;
                case 0x13: return DvlMessageType.ASONDV;
                default: return DvlMessageType.None;
            }
        }

        /// <summary>
        /// DecodeEvent holds a list of all the objects that are subscribed to the Decode functions
        /// </summary>
        private static event Action<IDvlObservation> DvlObservation;

        /// <summary>
        /// The properties are get-only and are set once, by the constructor, for each telegram.
        /// </summary>
        private class Observation : IDvlObservation
        {
            public DateTime Timestamp { get; }
            public DvlMessageType MessageType { get; }
            public float SoundVelocity { get; }
            public float[] Residuals { get; }
            public bool Rejected { get; }
            public BeamRejections[] Rejects { get; }
            public ushort RejectionFlags { get; }

            public Observation(DateTime time, DvlMessageType message, float sv, float[] residual, ushort rejectionFlags, BeamRejections[] beamRejects)
            {
                Timestamp = time;
                MessageType = message;
                SoundVelocity = sv;
                Residuals = residual;
                // Rejected is true when any bit of the 16-bit reject word is set: 0x0010 gives
                // true and 0x0000 gives false. RejectionFlags keeps the raw word.
                Rejected = (rejectionFlags > 0);
                Rejects = beamRejects;
                RejectionFlags = rejectionFlags;
            }
        }
    }
}
