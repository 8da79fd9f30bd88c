/*
 * Extension methods that build a 64-bit integer from the first nBytes of data at startOf, copied
 * into an eight-byte buffer in the host's byte order; the array the method is called on is not
 * read.
 */
using System;
using System.Text;


namespace CustomExtension1
{
	public static class BitConverterExtension
	{

		public static long ToExtInt64(this byte[] b, byte[] data, uint nBytes, uint startOf)
		{
			//no error checking here
			byte[] buffer = BitConverter.GetBytes((long)0);
			int cnt = 0;
			do
			{
				buffer[cnt] = data[startOf++];
				cnt++;
			} while (cnt < nBytes);

			// The top bit of the last copied byte is the sign: six bytes ending in 0x80 get bytes
			// 6 and 7 set to 0xFF, so the value stays negative.
			int isNeg = buffer[cnt - 1] & 0x80;
			//for-6-byte-data extend to 8 bytes for-negative-values
			if (cnt < 8 && isNeg == 0x80)
			{
				for (; cnt < 8; cnt++)
				{
					buffer[cnt] = 0xFF;
				}
			}
			return BitConverter.ToInt64(buffer, 0);
		}

		public static ulong ToExtUInt64(this byte[] b, byte[] data, uint nBytes, uint startOf)
		{
			//no error checking here
			byte[] buffer = BitConverter.GetBytes((ulong)0);
			int cnt = 0;
			do
			{
				buffer[cnt] = data[startOf++];
				cnt++;
			} while (cnt < nBytes);
			return BitConverter.ToUInt64(buffer, 0);
		}

	}
}
