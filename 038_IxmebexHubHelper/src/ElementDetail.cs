using System.Collections.Generic;

namespace Ixmebex.HubHelper
{
   /// <summary>
   /// The element handed to an Each action: the item, its index, the end index of the loop and the whole sequence.
   /// </summary>
   public class ElementDetail<T>
   {
      public T Value { get; }
      public int Index { get; }
      public int End { get; }
      public IList<T> Collection { get; }

      public ElementDetail( T value, int index, int end, IList<T> collection)
      {
         Value = value;
         Index = index;
         End = end;
         Collection = collection;
      }
   }
}
