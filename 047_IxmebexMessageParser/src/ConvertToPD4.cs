/*
 * Builds a 45-byte PD4 record, followed by a two-byte checksum, from a PD0 ensemble. The header
 * gives the offset of each data section. The output starts with velocity fields set to 0x8000 and
 * with fixed status and validity bytes. Each section's two-byte ID is then read. Fixed leader,
 * variable leader and bottom track sections that are at least as long as their marshalled
 * structure are copied into a struct, and selected fields are written to fixed output positions.
 * Other sections are skipped. The checksum is the 16-bit sum of the first 45 bytes.
 */
using System;
using System.Runtime.InteropServices;
using Ixmebex.CustomExtension;

namespace Ixmebex.MessageParser
{
    public class ConvertToPD4
    {
        /// <summary>
        /// These are the section IDs matched against the first two bytes of each PD0 data section.
        /// </summary>
        const ushort FIXEDLEADER = 0x0000;
        const ushort VARIABLELEADER = 0x0080;
        const ushort BOTTOMTRACK = 0x0600;

        /// <summary>
        /// This is the number of bytes the checksum covers; the output buffer holds two more.
        /// </summary>
        public const int PD4_LENGTH = 45;

        public static byte[] ConvertPD0ToPD4(byte[] inBuffer)
        {
            // initialize a results buffer with space for 2 byte checksum
            byte[] outBuffer = new byte[PD4_LENGTH + 2];

            if (inBuffer == null)
            {
                return null;
            }

            // header to get data offsets
            HeaderType header = new HeaderType(inBuffer);

            // copy header id and data source
            outBuffer[0] = header.ID;
            // The ID and data source bytes are copied from the PD0 header unchanged.
            outBuffer[1] = header.DataSource;

            // hard coded to 45 since we're not including optional data
            CopyUnsignedValueToBuffer(PD4_LENGTH, ref outBuffer, 2, 2);

            // setting all other ensemble data params to max values forcing PD4 to ignore them
            CopySignedValueToBuffer(0x8000, ref outBuffer, 5, 2);   // x velocity
            // The low two bytes of 0x8000 are 00 80, which reads back as the int16 value -32768.
            CopySignedValueToBuffer(0x8000, ref outBuffer, 7, 2);   // y velocity
            CopySignedValueToBuffer(0x8000, ref outBuffer, 9, 2);   // z velocity
            CopySignedValueToBuffer(0x8000, ref outBuffer, 11, 2);  // error velocity
            // The status preset and the validity preset at byte 34 stay in place unless a
            // bottom-track section is found.
            outBuffer[21] = 0xFF;                                   // status
            outBuffer[34] = 0x1F;                                   // bottom track validity

            // move through all PD0 datatypes to extract values
            for (int data_type = 0; data_type < header.NDataTypes; data_type++)
            {
                int nOffset = header.Offset[data_type];

                // skip data types whose ID lies outside the input
                if (nOffset + 2 > inBuffer.Length)
                {
                    continue;
                }

                // get a new ushort from the input
                ushort nID = System.Convert.ToUInt16(BitConverterExtension.ToExtUInt64(inBuffer, inBuffer, 2, (uint)nOffset));

                // determine how long this data section is
                int nLength = (data_type + 1 < header.NDataTypes) ? header.Offset[data_type + 1] - nOffset : inBuffer.Length - nOffset;

                // keep the section inside the input
                nLength = Math.Min(nLength, inBuffer.Length - nOffset);
                if (nLength <= 0)
                {
                    continue;
                }

                byte[] buffer = new byte[nLength];
                // We're copying to a new buffer which starts at the data ID
                Array.Copy(inBuffer, header.Offset[data_type], buffer, 0, nLength);

                switch (nID)
                {
                    // Fixed Leader
                    case FIXEDLEADER:
                        {
                            // A section shorter than the marshalled structure is skipped, so its
                            // output fields keep their presets.
                            if (!FitsStructure<FixLeaderType>(buffer))
                            {
                                break;
                            }

                            // extract and convert to PD4
                            FixLeaderType pd0FixedLeader = ByteArrayToStructure<FixLeaderType>(buffer);

                            // Bits 4 and 3 of CoordSystemParms move to bits 7 and 6, bit 2 moves
                            // to bit 5, bit 1 moves to bit 4, and Configuration's low three bits
                            // fill bits 2 to 0. For example, 0x1F and 0x05 give 0xF5, because bit
                            // 0 of CoordSystemParms is dropped.
                            byte coordTransform = (byte)(((pd0FixedLeader.CoordSystemParms & 0x18) << 3) | ((pd0FixedLeader.CoordSystemParms & 0x04) << 3) | ((pd0FixedLeader.CoordSystemParms & 0x02) << 3) | (pd0FixedLeader.Configuration & 0x07));

                            outBuffer[4] = coordTransform;
                            break;
                        }
                    // Variable Leader
                    case VARIABLELEADER:
                        {
                            if (!FitsStructure<VarLeaderType>(buffer))
                            {
                                break;
                            }

                            // extract and convert to PD4
                            VarLeaderType pd0variableLeader = ByteArrayToStructure<VarLeaderType>(buffer);

                            // The recording time goes into bytes 35 to 38 as one byte each.
                            outBuffer[35] = pd0variableLeader.RecordingTime.Hour;
                            outBuffer[36] = pd0variableLeader.RecordingTime.Minute;
                            outBuffer[37] = pd0variableLeader.RecordingTime.Second;
                            outBuffer[38] = pd0variableLeader.RecordingTime.Sec100;

                            // These three fields take two bytes each at 39, 41 and 43, which fills
                            // the record up to byte 44, the last byte before the checksum.
                            CopyUnsignedValueToBuffer(pd0variableLeader.BITResult, ref outBuffer, 39, 2);
                            CopyUnsignedValueToBuffer(pd0variableLeader.SpeedOfSound, ref outBuffer, 41, 2);
                            CopySignedValueToBuffer(pd0variableLeader.Temperature, ref outBuffer, 43, 2);

                            break;
                        }
                    // Bottom Track
                    case BOTTOMTRACK:
                        {
                            if (!FitsStructure<BottomTrackType>(buffer))
                            {
                                break;
                            }

                            // extract and convert to PD4
                            BottomTrackType pd0BottomTrack = ByteArrayToStructure<BottomTrackType>(buffer);

                            // copy status data - carefully
                            outBuffer[21] = Convert.ToByte((pd0BottomTrack.Amplitude_B4 < pd0BottomTrack.AmplitudeMin ? 1 : 0) << 7 |
                                                           (pd0BottomTrack.Amplitude_B3 < pd0BottomTrack.AmplitudeMin ? 1 : 0) << 5 |
                                                           (pd0BottomTrack.Amplitude_B2 < pd0BottomTrack.AmplitudeMin ? 1 : 0) << 3 |
                                                           (pd0BottomTrack.Amplitude_B1 < pd0BottomTrack.AmplitudeMin ? 1 : 0) << 1 |
                                                           (pd0BottomTrack.Correlation_B4 < pd0BottomTrack.CorrelationMin ? 1 : 0) << 6 |
                                                           (pd0BottomTrack.Correlation_B3 < pd0BottomTrack.CorrelationMin ? 1 : 0) << 4 |
                                                           (pd0BottomTrack.Correlation_B2 < pd0BottomTrack.CorrelationMin ? 1 : 0) << 2 |
                                                           (pd0BottomTrack.Correlation_B1 < pd0BottomTrack.CorrelationMin ? 1 : 0));

                            // copy velocities
                            CopySignedValueToBuffer(pd0BottomTrack.VelocityX, ref outBuffer, 5, 2);
                            CopySignedValueToBuffer(pd0BottomTrack.VelocityY, ref outBuffer, 7, 2);
                            CopySignedValueToBuffer(pd0BottomTrack.VelocityZ, ref outBuffer, 9, 2);
                            CopySignedValueToBuffer(pd0BottomTrack.VelocityE, ref outBuffer, 11, 2);

                            //Copy ranges later

                            // reference layer velocities
                            CopySignedValueToBuffer(pd0BottomTrack.RefLayerVel_B1, ref outBuffer, 22, 2);
                            CopySignedValueToBuffer(pd0BottomTrack.RefLayerVel_B2, ref outBuffer, 24, 2);
                            CopySignedValueToBuffer(pd0BottomTrack.RefLayerVel_B3, ref outBuffer, 26, 2);
                            CopySignedValueToBuffer(pd0BottomTrack.RefLayerVel_B4, ref outBuffer, 28, 2);

                            // reference layer ranges
                            CopyUnsignedValueToBuffer(pd0BottomTrack.RefWaterLayerNear, ref outBuffer, 30, 2);
                            CopyUnsignedValueToBuffer(pd0BottomTrack.RefWaterLayerFar, ref outBuffer, 32, 2);

                            // The value is 0 only when all four reference-layer velocities are
                            // positive, and 1 otherwise; it ends up in bit 4 of byte 34.
                            byte bRefOffset = (pd0BottomTrack.RefLayerVel_B1 > 0) ? ((pd0BottomTrack.RefLayerVel_B2 > 0) ? ((pd0BottomTrack.RefLayerVel_B3 > 0) ? ((pd0BottomTrack.RefLayerVel_B4 > 0) ? (byte)0 : (byte)1) : (byte)1) : (byte)1) : (byte)1;

                            // bottom good flag
                            outBuffer[34] = Convert.ToByte((pd0BottomTrack.Correlation_B4 < pd0BottomTrack.CorrelationMin ? 1 : 0) << 3 |
                                                           (pd0BottomTrack.Correlation_B3 < pd0BottomTrack.CorrelationMin ? 1 : 0) << 2 |
                                                           (pd0BottomTrack.Correlation_B2 < pd0BottomTrack.CorrelationMin ? 1 : 0) << 1 |
                                                           (pd0BottomTrack.Correlation_B1 < pd0BottomTrack.CorrelationMin ? 1 : 0) | (bRefOffset << 4));

                            // copy the ranges, set to 0 when the range MSB is set
                            CopyUnsignedValueToBuffer((ulong)((pd0BottomTrack.RangeMSB_B1 == 0) ? pd0BottomTrack.RangeX : 0L), ref outBuffer, 13, 2);
                            CopyUnsignedValueToBuffer((ulong)((pd0BottomTrack.RangeMSB_B2 == 0) ? pd0BottomTrack.RangeY : 0L), ref outBuffer, 15, 2);
                            CopyUnsignedValueToBuffer((ulong)((pd0BottomTrack.RangeMSB_B3 == 0) ? pd0BottomTrack.RangeZ : 0L), ref outBuffer, 17, 2);
                            CopyUnsignedValueToBuffer((ulong)((pd0BottomTrack.RangeMSB_B4 == 0) ? pd0BottomTrack.RangeE : 0L), ref outBuffer, 19, 2);

                            break;
                        }
                    // Sections with any other ID leave the output unchanged.
                    default:
                        break;
                }
            }

            // Since we're constructing our own packet we need to make a checksum over the packet content and copy the result to the packet
            ushort nCheckSum = 0;

            for (int nIdx = 0; nIdx < PD4_LENGTH; ++nIdx)
            {
                nCheckSum += outBuffer[nIdx];
            }

            // copy to output buffer
            CopyUnsignedValueToBuffer(nCheckSum, ref outBuffer, PD4_LENGTH, 2);

            return outBuffer;
        }

        #region Helper Functions
        /// <summary>
        /// GetBytes gives eight bytes, and the first size bytes are copied, so higher bytes are
        /// dropped: 70000 (0x11170) writes 70 11. The do-while copies at least one byte even when
        /// size is zero.
        /// </summary>
        static private void CopyUnsignedValueToBuffer(ulong value, ref byte[] outBuffer, int index, int size)
        {
            var bytes = BitConverter.GetBytes(value);
            int position = 0;
            do
            {
                // Byte Copy...
                outBuffer[index] = bytes[position];
                index++;
                position++;
            } while (position < size);
        }

        /// <summary>
        /// The copy works the same way for signed values: -1 writes FF FF and 0x8000 writes 00 80.
        /// </summary>
        static private void CopySignedValueToBuffer(long value, ref byte[] outBuffer, int index, int size)
        {
            var bytes = BitConverter.GetBytes(value);
            int position = 0;
            do
            {
                // Byte Copy...
                outBuffer[index] = bytes[position];
                index++;
                position++;
            } while (position < size);
        }

        /// <summary>
        /// Compares the array length with the unmanaged size of T, so a null or short section is
        /// rejected before any marshalling happens.
        /// </summary>
        private static bool FitsStructure<T>(byte[] bytes) where T : struct
        {
            return bytes != null && bytes.Length >= Marshal.SizeOf(typeof(T));
        }

        private static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
        {
            // The array is pinned so that PtrToStructure can read from a fixed address; the layout
            // of T decides which bytes map to which field.
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            var structure = (T)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();
            return structure;
        }
        #endregion
    }
}
