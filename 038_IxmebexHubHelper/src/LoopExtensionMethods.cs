/*
 * Index-aware foreach helpers. Every overload materializes the sequence to an array once, then
 * calls the action for positions from start up to but not including end, with an ElementDetail
 * built from the element, its index, end and the whole array. It returns that array, so a lazy
 * sequence is not enumerated again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.HubHelper
{
   public static class LoopExtensionMethods
   {
      public static IEnumerable<T> Each<T>( this IEnumerable<T> collection, Action<ElementDetail<T>> each)
      {
         return collection.Each( 0, each);
      }

      public static IEnumerable<T> Each<T>( this IEnumerable<T> collection, int start, Action<ElementDetail<T>> each)
      {
         // An array passes through unchanged, so the overload called next does not copy it again.
         var original = collection as T[] ?? collection.ToArray();
         return original.Each( start, original.Length, each);
      }

      public static IEnumerable<T> Each<T>( this IEnumerable<T> collection, int start, int end, Action<ElementDetail<T>> each)
      {
         Action<ElementDetail<T>, T> action = ( detail, item) =>
         {
            each( detail);
         };
         return collection.Each( start, end, action);
      }

      public static IEnumerable<T> Each<T>( this IEnumerable<T> collection, Action<ElementDetail<T>,T> each)
      {
         return collection.Each( 0, each);
      }

      public static IEnumerable<T> Each<T>( this IEnumerable<T> collection, int start, Action<ElementDetail<T>,T> each)
      {
         var original = collection as T[] ?? collection.ToArray();
         return original.Each( start, original.Length, each);
      }

      public static IEnumerable<T> Each<T>( this IEnumerable<T> collection, int start, int end, Action<ElementDetail<T>,T> each)
      {
         var original = collection as T[] ?? collection.ToArray();
         // A start past end is not rejected; the loop then runs zero times. Example: five items
         // with start 2 give indices 2, 3 and 4.
         if ( start < 0 || end > original.Length)
         {
            throw new ArgumentOutOfRangeException();
         }
         for ( var i = start; i < end; i++)
         {
            var element = original[i];
            each( new ElementDetail<T>( element, i, end, original), element);
         }
         return original;
      }
   }
}
