/*
 * A set of items stored as the keys of a concurrent dictionary with null values; adding a
 * duplicate does nothing, and enumeration yields the keys.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Ixmebex.ThreadSafe_Libraries
{
	public class ConcurrentCollection<T> : ConcurrentDictionary<T, object>, IEnumerable<T>
	{
		public new IEnumerator<T> GetEnumerator()
		{
			return Keys.GetEnumerator();
		}

		public void Add(T item)
		{
			TryAdd(item, null);
		}

		public bool Remove(T item)
		{
			return TryRemove(item, out object _);
		}        

		public bool Contains(T item)
		{
			return ContainsKey(item);
		}        
	}
}
