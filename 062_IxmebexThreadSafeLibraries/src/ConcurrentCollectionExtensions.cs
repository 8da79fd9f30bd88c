/*
 * Gives concurrent dictionaries List-style Add and Remove; Add does nothing when the key already
 * exists, and Remove returns false when the key is absent.
 */
using System.Collections.Concurrent;

namespace Ixmebex.ThreadSafe_Libraries
{
	public static class ConcurrentCollectionExtensions
	{
		public static bool Remove<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.TryRemove(key, out TValue _);            
		}

		public static void Add<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			dictionary.TryAdd(key, value);            
		}        
	}
}
