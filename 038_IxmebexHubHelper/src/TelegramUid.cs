using System;
using System.Linq;
using Ixmebex.Helpers;

namespace Ixmebex.HubHelper
{
   /// <summary>
   /// Tag layout: bit 15 marks a timestamp, bits 10-13 are read as LeverArm, and bits 0-9 as
   /// MsgType.
   /// </summary>
   public class TelegramUid
   {
      public ushort Tag { get; }

      /// <summary>
      /// Message types with a fixed meaning in the hub. Debug (1019) is the first free type below
      /// the filter types 1020-1023.
      /// </summary>
      public static class TelegramType
      {
         public const ushort Debug = 1019;
      }

      // An SID in F7S Core is a 4 bit field in telegram range 0-12 which correspond to
      // the distance or transition of a message
      // We have modified to be 6bit where 63 (max) will refer to non timestamped micro nav
      // and timestamped micro nav
      public byte LeverArm
      {
         // The mask 0x3C00 reads four bits, 10-13; Tag 0x0C05 gives 3.
         get { return (byte)((Tag & 0x3c00) >> 10); }
      }
      // the modulo 1024 unique message type
      public ushort MsgType
      {
         // Bits 0-9; Tag 0x0C05 gives 5.
         get { return (ushort)(Tag & 0x3ff); }
      }
      // has a timestamp
      public bool HasTimestamp()
      {
         return ((Tag & 0x8000) == 0x8000);
      }

      static public TelegramUid Filter_All()
      {
         // 0x3FFF. The filters share LeverArm 15 and differ only in MsgType, from 1023 down to
         // 1020.
         return new TelegramUid( "3FFF");
      }
      static public TelegramUid Filter_None()
      {
         return new TelegramUid( "3FFE");
      }
      static public TelegramUid Filter_Monitor()
      {
         return new TelegramUid( "3FFD");
      }
      static public TelegramUid Filter_Manager()
      {
         return new TelegramUid( "3FFC");
      }
      static public TelegramUid Filter_SprintCommand()
      {
         return new TelegramUid(0, 0);
      }

      public TelegramUid(IXmlLoad xl)
      {
         // SetType masks these values to six and ten bits.
         byte nSid = xl.Load<byte>( "LeverArm", 254);
         ushort nMid = xl.Load<ushort>( "MsgType", 0);
         Tag = SetType( nSid, nMid);
      }

      public TelegramUid( byte nSid, ushort nMid)
      {
         Tag = SetType( nSid, nMid);
      }

      public TelegramUid(ushort nHashTag, bool timeStamp = false)
      {
         if ( timeStamp)
         {
            // Sets only bit 15; the other bits are kept as given.
            Tag = (ushort) (nHashTag | 0x8000);
         }
         else
         {
            Tag = nHashTag;
         }
      }

      /// <summary>
      /// Reads at most four characters. Only uppercase hex digits count, and others are skipped
      /// rather than stopped at, so "1G2" gives 0x12 and "3FFF" gives 16383. A null string throws.
      /// </summary>
      public TelegramUid(string sUid)
      {
         // The string is converted into a HashTag
         Tag = 0;
         // convert
         for ( int i = 0; i < 4; i++)
         {
            // if not a valid character - stop there
            if ( sUid.Length > i && "0123456789ABCDEF".Contains( sUid[i]))
            {
               Tag = (ushort)( Tag * 16 + "0123456789ABCDEF".IndexOf( sUid[i]));
            }
         }
      }

      static protected ushort SetType(byte nSid, ushort nMid)
      {
         // Keeps six bits of nSid in bits 10-15 and ten bits of nMid in bits 0-9: (3, 5) gives
         // 0x0C05.
         return (ushort)( ( ( nSid & 0x3f) << 10) + ( nMid & 0x3FF));
      }

      // Check the uid so see if it does not contain 0xFF in the first byte which is invalid
      public bool IsValid()
      {
         return ( Tag & 0xFF00) != 0xFF00;
      }

      // Creates the HishTag if its required to send raw to unet2
      // We grab the low and high bytes of the UInt16 Tag
      public byte[] GetBytes()
      {
         // Big-endian, high byte first, the reverse of ConvertToBytes: 0x0C05 gives [0x0C, 0x05].
         return new byte[]{ ( byte)( Tag >> 8), ( byte)( Tag & 0xFF)};
      }

      /// <summary>
      ///   Determines whether the specified <see cref="object" />, is equal to this instance.
      /// </summary>
      /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
      /// <returns>
      ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
      /// </returns>
      public override bool Equals( object obj)
      {
         TelegramUid tid = obj as TelegramUid;
         bool bRes = false;

         if ( tid != null)
         {
            // Compares only LeverArm and MsgType, so bits 14 and 15, including the timestamp flag,
            // do not affect equality.
            bRes = LeverArm == tid.LeverArm && MsgType == tid.MsgType;
         }
         return bRes;
      }

      /// <summary>
      ///   Returns a <see cref="string" /> that represents this instance.
      /// </summary>
      /// <returns>
      ///   A <see cref="string" /> that represents this instance.
      /// </returns>
      public override string ToString()
      {
         // Four uppercase hex digits, which the string constructor reads back to the same Tag.
         return $"{Tag:X4}";
      }

      /// <summary>
      /// Produce a text version of the configuration of this telegram UID
      /// </summary>
      public void SetConfig( IXmlSave xs)
      {
         // Saves only LeverArm and MsgType. The timestamp bit is not saved, and loading rebuilds
         // Tag through SetType.
         xs.Save( "LeverArm", LeverArm);
         xs.Save( "MsgType", MsgType);
      }

      /// <summary>
      ///   Serves as a hash function for a particular type.
      /// </summary>
      /// <returns>
      ///   A hash code for the current <see cref="T:System.Object" />.
      /// </returns>
      public override int GetHashCode()
      {
         return ( Tag & 0x3FFF).GetHashCode();
      }
   }
}
