/*
 * Extension helpers for enums: ParseEnum turns a string into an enum value, and the bit helpers
 * test, set and clear flags by unboxing both the enum and the value to int. Because of that
 * unboxing, the bit helpers work only when the underlying type is int.
 */
using System;

namespace Ixmebex.HubHelper
{
   public static class EnumerationExtensions
   {
      public static TEnum ParseEnum<TEnum>(this string value, bool ignoreCase = false)
            where TEnum : struct
      {
         // The TryParse result is ignored, so an unparseable or null string yields default(TEnum),
         // the zero value.
         Enum.TryParse(value, ignoreCase, out TEnum result);
         return result;
      }

      public static bool Has<T>(this Enum type, T value)
      {
         try
         {
            // True when every bit of value is also set in type, e.g. 6 & 4 == 4; a zero value is
            // always true. A non-int enum fails the unbox and gives false.
            return (((int)(object)type & (int)(object)value) == (int)(object)value);
         }
         catch
         {
            return false;
         }
      }

      public static bool Is<T>(this Enum type, T value)
      {
         try
         {
            return (int)(object)type == (int)(object)value;
         }
         catch
         {
            return false;
         }
      }

      public static T Add<T>(this Enum type, T value)
      {
         try
         {
            return (T)(object)((int)(object)type | (int)(object)value);
         }
         catch (Exception ex)
         {
            throw new ArgumentException($"Could not append value from enumerated type '{typeof(T).Name}'.", ex);
         }
      }

      public static T Remove<T>(this Enum type, T value)
      {
         try
         {
            return (T)(object)((int)(object)type & ~(int)(object)value);
         }
         catch (Exception ex)
         {
            throw new ArgumentException($"Could not remove value from enumerated type '{typeof(T).Name}'.", ex);
         }
      }
   }
}
