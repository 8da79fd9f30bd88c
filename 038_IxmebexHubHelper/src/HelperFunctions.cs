using System;
using System.Collections.Generic;
using System.Text;

namespace Ixmebex.HubHelper
{
   public class HelperFunctions
   {
      public const string TimeFormat = "yy/MM/dd;HH:mm:ss.ff";

      /// <summary>
      /// Little-endian, low byte first: 0x1234 gives [0x34, 0x12].
      /// </summary>
      public static List<byte> ConvertToBytes( Int16 i)
      {
         List<byte> bytes = new List<byte> { (byte)( i & 0xff) };
         i >>= 8;
         bytes.Add( (byte)( i & 0xff));
         return bytes;
      }

      /// <summary>
      /// b1 is the low byte and b2 the high byte: (0x34, 0x12) gives 0x1234. GetUInt16 follows the
      /// same order.
      /// </summary>
      public static Int16 GetInt16( byte b1, byte b2)
      {
         return (Int16)( ( b2 << 8) + b1);
      }

      public static UInt16 GetUInt16( byte b1, byte b2)
      {
         return (UInt16)( ( b2 << 8) + b1);
      }

      protected static string m_hex = "0123456789ABCDEF";
      /// <summary>
      /// Only uppercase hex digits match, and the index of c in m_hex equals its value.
      /// </summary>
      public static byte HexToByte( char c)
      {
         byte by = 0;
         bool bContinue = true;
         byte i = 0;

         // i = index in string of c - will be equal to value
         while ( bContinue)
         {
            if ( m_hex[i] == c)
            {
               by = i;
               bContinue = false;
            }
            i++;
         }
         return by;
      }

      // Make a UInt16 from 4 Ascii Hex bytes. The input byte array should not be zero length 
      // since the programmer should have checked for this first
      public static UInt16 GetUInt16FromHex( byte[] bHex)
      {
         char[] hex = new char[ 4];
         System.Text.Encoding.ASCII.GetChars( bHex, 0, 4, hex, 0);
         // Reads exactly the first four bytes as big-endian hex text: "1A2F" gives 0x1A2F, or
         // 6703. Fewer than four bytes throws.
         return (UInt16)( ( HexToByte( hex[0]) * 16 + HexToByte( hex[1])) * 256 + HexToByte( hex[2]) * 16 + HexToByte( hex[3]));
      }

      /// <summary>
      /// Little-endian over the first three bytes, so bytes[2] is shifted in first: [0x01, 0x02,
      /// 0x03] gives 0x030201. Extra bytes are ignored. GetUInt32, GetUInt48 and GetUInt64 use the
      /// same rule with 4, 6 and 8 bytes.
      /// </summary>
      public static uint GetUInt24( List<byte> bytes)
      {
         uint uReturn = 0;
         for ( int i = 0; i < 3; i++)
         {
            uReturn <<= 8;
            uReturn += bytes[2 - i];
         }
         return uReturn;
      }

      public static uint GetUInt32( List<byte> bytes)
      {
         uint uReturn = 0;
         for ( int i = 0; i < 4; i++)
         {
            uReturn <<= 8;
            uReturn += bytes[3 - i];
         }
         return uReturn;
      }

      public static ulong GetUInt48( List<byte> bytes)
      {
         ulong uReturn = 0;
         for ( int i = 0; i < 6; i++)
         {
            uReturn <<= 8;
            uReturn += bytes[5 - i];
         }
         return uReturn;
      }

      public static ulong GetUInt64( List<byte> bytes)
      {
         ulong uReturn = 0;
         for ( int i = 0; i < 8; i++)
         {
            uReturn <<= 8;
            uReturn += bytes[7 - i];
         }
         return uReturn;
      }

      /// <summary>
      /// XOR of all bytes. An empty list gives 0.
      /// </summary>
      public static byte CalculateChecksum( List<byte> bList)
      {
         byte ucChecksum = 0;
         foreach ( byte b in bList)
         {
            ucChecksum ^= b;
         }
         return ucChecksum;
      }

      public static UInt16 CalculateGDTChecksum( List<byte> bList)
      {
         // calculate the checksum
         UInt16 chks = 0x00;
         foreach ( byte b in bList)
         {
            // The cast wraps the sum modulo 65536, so a long list never overflows or throws. An
            // empty list gives 0.
            chks = (UInt16)( chks + b);
         }
         return chks;
      }

      // The data will have been converted into bytes from there original types and therefore the ASCII
      // characters representing each creates the hex representation. Now we need to convert each of
      // these single ASCII bytes into 2 ascii bytes
      public static List<byte> ConvertToHex( List<byte> bData)
      {
         // allow space for 2 hex bytes for each byte input
         List<byte> bRet = new List<byte>( bData.Count * 2);

         // Convert to Hex byte array
         foreach ( byte b in bData)
         {
            // get the high nibble of the byte for the first hex char
            int nHigh = b >> 4;
            // get the low nibble of the byte for the second hex char
            int nLow = b & 0x0F;

            // convert each nibble to a hex character
            string s = string.Format( "{0}{1}", "0123456789ABCDEF"[nHigh], "0123456789ABCDEF"[nLow]);
            // add the bytes representing the Hex characters
            bRet.AddRange( ASCIIEncoding.ASCII.GetBytes( s));
         }
         // The result is uppercase and exactly twice the input length; 0x3A yields the bytes 0x33,
         // 0x41.
         return bRet;
      }
   }
}
