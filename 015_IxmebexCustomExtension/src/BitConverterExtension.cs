/*
 * Copies nBytes bytes of data from startOf into an eight-byte buffer and reads it as a 64-bit
 * integer; the signed version sign-extends.
 */
using System;

namespace Ixmebex.CustomExtension
{
    public static class BitConverterExtension
	{
		public static long ToExtInt64(this byte[] b, byte[] data, uint nBytes, uint startOf)
		{
			byte[] b1 = BitConverter.GetBytes((long)0x0);
			int i = 0;
			do
			{
				b1[i] = data[startOf++];
				i++;
			}
			while (i < nBytes);

			// Sign-extension example: bytes FE FF with nBytes 2 have bit 7 set in the top copied
			// byte, so bytes 2–7 become FF, giving -2 on little-endian hardware.
			int neg = b1[i - 1] & 0x80;

			if (i < 8)
			{
				if (neg == 0x80)
				{
					while (i < 8)
					{
						b1[i] = 0xff;
						i++;
					}
				}
				else
				{
					return BitConverter.ToInt64(b1, 0);
				}
			}

			return BitConverter.ToInt64(b1, 0);
		}

		public static ulong ToExtUInt64(this byte[] b, byte[] data, uint nBytes, uint startOf)
		{
			byte[] b1 = BitConverter.GetBytes((ulong)0x0);
			int i = 0;
			do
			{
				b1[i] = data[startOf++];
				i++;
			}
			while (i < nBytes);

			return BitConverter.ToUInt64(b1, 0);
		}
	}
}
