/*
 * Turns bytes arriving one at a time into TelegramWrapper frames, using one of two framings.
 * ProcessByte scans for 0xA5-started, length-prefixed frames that end in 0x5A. ProcessByteStuffed
 * undoes DLE escaping and hands each STX…ETX frame to ProcessBuffer. Both paths share m_buffer,
 * and both finish in FireTelegramReceived, which records the frame's uid in the list of distinct
 * types before invoking subscribers. TelegramWrapper holds the decoded fields and formats them as
 * display columns and hex dumps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Ixmebex.HubHelper;
using CustomExtension1;

namespace Ixmebex.A5Wrapper
{
	public class ParseByteStream
	{
		private readonly List<byte> m_buffer = new List<byte>();
		public bool m_b1ByteChecksum = false;
		private const byte m_startA5 = 0xA5;
		private const byte m_end5A = 0x5A;
		private Boolean m_bValid;
		/// <summary>
		/// Fixed overhead around the payload: start byte, two uid bytes, two length bytes, six
		/// timestamp bytes, checksum and end byte.
		/// </summary>
		private const int m_minPktLen = 13;

		public delegate void TelegramReceivedEvent(TelegramWrapper tc);
		private TelegramReceivedEvent m_telegramReceivedEvent;

		private readonly List<TelegramUid> m_nTypes = new List<TelegramUid>();
		/// <summary>
		/// Returns the live list, in first-seen order, not a copy.
		/// </summary>
		public List<TelegramUid> GetTypes()
		{
			return m_nTypes;
		}

		public void SubscribeToTelegramReceived(TelegramReceivedEvent tre)
		{
			m_telegramReceivedEvent += tre;
		}
		public void UnsubscribeFromTelegramReceived(TelegramReceivedEvent tre)
		{
			if (m_telegramReceivedEvent != null)
			{
				m_telegramReceivedEvent -= tre;
			}
		}

		private void FireTelegramReceived(TelegramWrapper tw)
		{
			AddType(tw);
			m_telegramReceivedEvent?.Invoke(tw);
		}

		public void ProcessByte(byte b)
		{
			lock (new object())
			{
				// Any exception, such as GetRange running past the buffer on a bad length, is
				// swallowed, and the new byte stays buffered.
				try
				{
					m_buffer.Add(b);
					int byteIndex = 0;
					while (byteIndex < m_buffer.Count)
					{
						// A header can only be read once more than byteIndex + 13 bytes are
						// buffered.
						if (m_buffer.Count <= byteIndex + m_minPktLen)
						{
							break;
						}
						if (m_buffer[byteIndex] == m_startA5 && m_buffer.Count > byteIndex + m_minPktLen)
						{
							// The uid comes from offsets 2 and 1, and the total frame length from
							// offsets 3 and 4.
							TelegramUid t1 = new TelegramUid(HelperFunctions.GetUInt16(m_buffer[byteIndex + 2], m_buffer[byteIndex + 1]), false);
							ushort pktLen = HelperFunctions.GetUInt16(m_buffer[byteIndex + 3], m_buffer[byteIndex + 4]);
							// Index of the frame's last byte; a frame at 0 with pktLen 20 ends at
							// 19.
							int packetEnd = byteIndex + pktLen - 1;
							// Frames that are too short, not yet complete or lacking 0x5A are
							// passed over, and the scan moves one byte on.
							if (pktLen > m_minPktLen && m_buffer.Count > packetEnd && m_buffer[packetEnd] == m_end5A)
							{
								// With pktLen 20: timestamp at offsets 5–10, seven data bytes at
								// 11–17, checksum at 18, end marker at 19.
								TelegramWrapper tw = new TelegramWrapper
								{
								m_dtTime = DateTime.UtcNow,
								m_bUseTimeStamp = false,//false = use m_dttime as no time stamp DTTime is UTC  
								m_timeStamp = m_buffer.GetRange(byteIndex + 5, 6).ToArray(),
								m_data = m_buffer.GetRange(byteIndex + m_minPktLen - 2, pktLen - m_minPktLen).ToArray(),
								m_tuid = t1,
								m_len = pktLen
								};
								// The checksum is read at pktLen - 2 from the frame start.
								tw.m_checksum = tw.ByteAsHex(m_buffer[byteIndex + pktLen - 2]);
								// Drops everything before packetEnd, including unmatched bytes
								// ahead of the frame; the 0x5A left at index 0 is skipped on
								// rescan because it is not 0xA5.
								m_buffer.RemoveRange(0, packetEnd);
								FireTelegramReceived(tw);
								byteIndex = 0;
								continue;
							}
						}
						byteIndex++;
					}
					return;
				}
				catch (Exception)
				{
					return;
				}
			}
		}

		private const byte TF_DLE = 0X10;
		private const byte TF_STX = 0X02;
		private const byte TF_ETX = 0X03;
		/// <summary>
		/// Kept between calls, so a DLE at the end of one call escapes the first byte of the next.
		/// </summary>
		private bool m_bEscapedByte;

		public void ProcessByteStuffed(byte b)
		{
			lock (new object())
			{
				try
				{
					// The byte after a DLE is a control code: STX starts a frame, ETX ends one,
					// and anything else, such as a doubled DLE, is kept literally.
					if (m_bEscapedByte)
					{
						switch (b)
						{
							case TF_STX:
								m_buffer.Clear();
								m_bValid = true;
								break;

							case TF_ETX:
								// An ETX with no STX before it is ignored.
								if (m_bValid)
								{
									ProcessBuffer();
								}
								m_bValid = false;
								break;

							default:
								m_buffer.Add(b);
								break;
						}
						m_bEscapedByte = false;
					}
					else
					{
						if (b == TF_DLE)
						{
							m_bEscapedByte = true;
						}
						else
						{
							m_buffer.Add(b);
						}
					}
					return;
				}
				catch (Exception)
				{
					return;
				}
			}
		}

		private void ProcessBuffer()
		{
			TelegramWrapper tw = new TelegramWrapper();
			// The first two bytes, written as four hex digits, form the uid string.
			String sUid = string.Format("{0:X2}{1:X2}", m_buffer[0], m_buffer[1]);

			tw.m_tuid = new TelegramUid(sUid);

			// Uids with a timestamp carry six timestamp bytes at offsets 2–7, so their data starts
			// at 8.
			int nIndex = (tw.m_tuid.HasTimestamp()) ? 8 : 2;
			if (tw.m_tuid.HasTimestamp())
			{
				tw.m_timeStamp = m_buffer.GetRange(2, 6).ToArray();
			}
			// The last byte is the checksum; 20 bytes with a timestamp give data at 8–18 and the
			// checksum at 19.
			tw.m_data = m_buffer.GetRange(nIndex, m_buffer.Count - 1 - nIndex).ToArray();
			tw.m_checksumByte = m_buffer[m_buffer.Count - 1];
			tw.m_len = (ushort)tw.m_data.Length;
			FireTelegramReceived(tw);
		}

		private void AddType(TelegramWrapper tw)
		{
			if (!HasType(tw.m_tuid))
			{
				m_nTypes.Add(tw.m_tuid);
			}
		}

		/// <summary>
		/// A linear search with Equals, so m_nTypes holds no duplicates.
		/// </summary>
		private Boolean HasType(TelegramUid n)
		{
			Boolean bHasType = false;
			foreach (TelegramUid children in m_nTypes)
			{
				if (children.Equals(n))
				{
					bHasType = true;
					break;
				}
			}
			return bHasType;
		}
	}

	/// <summary>
	/// One decoded frame; the A5 path fills m_checksum, and the stuffed path fills m_checksumByte.
	/// </summary>
	public class TelegramWrapper
	{
		public byte[] m_data;
		public byte[] m_timeStamp;
		public Boolean m_bUseTimeStamp = true;
		public DateTime m_dtTime;
		public TelegramUid m_tuid;
		public ushort m_len;
		public string m_checksum;
		public byte m_checksumByte;
		public Boolean m_bIsValid;

		public string[] ToDisplay(Boolean bDisplayAsString = false)
		{
			string[] strArr = new string[5];
			long ticks = 0;
			if (m_timeStamp != null)
			{
				// Sign-extended, and used only to test the six timestamp bytes for zero.
				ticks = m_timeStamp.ToExtInt64(m_timeStamp, 6, 0);
			}
			// A non-zero timestamp on a uid that has one is shown as twelve hex digits; otherwise
			// the receive time is shown.
			if (m_tuid.HasTimestamp() && m_timeStamp != null && ticks != 0)
			{
				strArr[0] = ByteAsHex(m_timeStamp[0]) + ByteAsHex(m_timeStamp[1]) + ByteAsHex(m_timeStamp[2]) + ByteAsHex(m_timeStamp[3]) + ByteAsHex(m_timeStamp[4]) + ByteAsHex(m_timeStamp[5]);
			}
			else
			{
				strArr[0] = m_dtTime.ToString("HH:mm:ss.ff");
			}
			strArr[1] = string.Format("{0},RP{1},MID{2}", m_tuid, m_tuid.LeverArm, m_tuid.MsgType);
			strArr[2] = Convert.ToString(m_len);
			if (!bDisplayAsString)
			{
				// Only the first 16 data bytes appear, as one hex-dump line.
				strArr[3] = GetLineHex(m_data, 0);
			}
			else
			{
				ASCIIEncoding enc = new ASCIIEncoding();
				strArr[3] = enc.GetString(m_data);
			}
			if (string.IsNullOrEmpty(m_checksum))
			{
				strArr[4] = ByteAsHex(m_checksumByte);
			}
			else
			{
				strArr[4] = m_checksum;
			}
			return strArr;
		}

		/// <summary>
		/// Unlike ToDisplay, gives the data length rather than m_len, omits the uid text and shows
		/// data from startIndex as dash-separated hex.
		/// </summary>
		public string[] ToStringArray(Boolean bDisplayAsString = false, int startIndex = 0)
		{
			string[] res = new string[5];
			long ticks = 0;
			if (m_timeStamp != null)
			{
				ticks = m_timeStamp.ToExtInt64(m_timeStamp, 6, 0);
			}
			if (m_tuid.HasTimestamp() && m_timeStamp != null && ticks != 0)
			{
				res[0] = ByteAsHex(m_timeStamp[0]) + ByteAsHex(m_timeStamp[1]) + ByteAsHex(m_timeStamp[2]) + ByteAsHex(m_timeStamp[3]) + ByteAsHex(m_timeStamp[4]) + ByteAsHex(m_timeStamp[5]);
			}
			else
			{
				res[0] = m_dtTime.ToString("HH:mm:ss.ff");
			}

			res[1] = string.Format("RP{0},MID{1}", m_tuid.LeverArm, m_tuid.MsgType);
			res[2] = Convert.ToString(m_data.Length);
			if (!bDisplayAsString)
			{
				res[3] = GetHex(m_data, startIndex);
			}
			else
			{
				ASCIIEncoding enc = new ASCIIEncoding();
				if (m_data.Length > startIndex)
				{
					res[3] = enc.GetString(m_data, startIndex, m_data.Length - startIndex);
				}
				else
				{
					res[3] = string.Empty;
				}
			}
			if (string.IsNullOrEmpty(m_checksum))
			{
				res[4] = ByteAsHex(m_checksumByte);
			}
			else
			{
				res[4] = m_checksum;
			}
			return res;
		}

		/// <summary>
		/// 0x3C gives high nibble 3 and low nibble C, so "3C".
		/// </summary>
		public string ByteAsHex(byte bData)
		{
			byte bTemp = (byte)(bData & 0xF);
			byte bTemp2 = (byte)(bData >> 4);
			return string.Format("{0}{1}", ("0123456789ABCDEF")[bTemp2], ("0123456789ABCDEF")[bTemp]);
		}

		/// <summary>
		/// Sixteen bytes from nOffset: hex with an extra gap after the eighth, then an ASCII column
		/// with bytes below 33 or from 127 up shown as '.', and missing bytes padded with spaces.
		/// </summary>
		private string GetLineHex(byte[] data, int nOffset)
		{
			string sHex = "";
			string sASCII = " ";
			ASCIIEncoding enc = new ASCIIEncoding();
			for (int nIndex = 0; nIndex < 16; nIndex++)
			{
				int nIndexOffset = nOffset + nIndex;
				string temp;
				if (data.Length > nIndexOffset)
				{
					sHex += ByteAsHex(data[nIndexOffset]);
					temp = enc.GetString(data, nIndexOffset, 1);
					if ((data[nIndexOffset] < 33) || (data[nIndexOffset] >= 127))
					{
						temp = ".";
					}
				}
				else
				{
					sHex += "  ";
					temp = " ";
				}
				if (nIndex == 7)
				{
					sHex += "  ";
				}
				else
				{
					sHex += " ";
				}
				if (string.IsNullOrEmpty(temp))
				{
					temp = ".";
				}
				sASCII += temp;
			}
			sHex += sASCII;
			return sHex;
		}

		/// <summary>
		/// Empty when nOffset is at or past the end.
		/// </summary>
		private static string GetHex(byte[] data, int nOffset)
		{
			string sHex = "";
			if (data.Length > nOffset)
			{
				sHex = BitConverter.ToString(data, nOffset);
			}
			return sHex;
		}

		/// <summary>
		/// One dump line per 16 bytes; empty data yields an empty array.
		/// </summary>
		public string[] WriteHex(byte[] data)
		{
			List<string> lines = new List<string>();
			for (int nIndex = 0; nIndex < data.Length; nIndex += 16)
			{
				string sHex = GetLineHex(data, nIndex);
				lines.Add(sHex);
			}
			return lines.ToArray();
		}
	}
}
