/*
 * Wraps a List<T> behind one ReaderWriterLockSlim so that reads can share the lock while each
 * write holds it alone. Every member enters the lock, delegates to the inner list and exits in a
 * finally block, so an exception from the list still releases the lock. HeldWriteLock and
 * ReleaseWriteLock let one thread hold the write lock across several calls; inside that span only
 * Add, Clear and ForEachWithoutLock can be used on that thread. Callbacks such as predicates,
 * actions and comparers run while the lock is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
// ReSharper disable InconsistentlySynchronizedField

namespace Ixmebex.ThreadSafe_Libraries
{
	public class LockingList<T> : IList<T>
	{
		/// <summary>
		/// Created with default settings, so recursion is not allowed: a thread that already holds
		/// this lock in any mode and enters it again gets a LockRecursionException.
		/// </summary>
		private readonly ReaderWriterLockSlim m_lock = new ReaderWriterLockSlim();
		/// <summary>
		/// The inner list. Every member except ForEachWithoutLock reaches it only while holding
		/// m_lock.
		/// </summary>
		private readonly List<T> m_list = new List<T>();

		/// <summary>
		/// Set only while a caller holds the lock through HeldWriteLock. While it is set, Add and
		/// Clear skip locking on the thread that holds that lock. No other member checks the flag, so
		/// calling another write member while the lock is held re-enters a non-recursive
		/// ReaderWriterLockSlim, and that throws.
		/// </summary>
		private bool m_bUserWriteLockHeld = false;

		#region IList<T> Members

		/// <summary>
		/// The enumerator walks a copy taken under the read lock, so a write during enumeration
		/// does not disturb it.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			m_lock.EnterReadLock();
			try
			{
				return new List<T>(m_list).GetEnumerator();
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Non-generic enumeration goes through the same snapshot.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(T item)
		{                        
			// The lock state is read once, before the change, so the enter and exit calls pair.
			bool bTakeLock = !(m_bUserWriteLockHeld && m_lock.IsWriteLockHeld);
			if (bTakeLock)
			{
				m_lock.EnterWriteLock();
			}
			try
			{
				m_list.Add(item);
			}
			finally
			{
				if (bTakeLock)
				{
					m_lock.ExitWriteLock();
				}
			}
		}

		public void Clear()
		{            
			// Same check as in Add. The flag is shared by all threads, but IsWriteLockHeld is per
			// thread. While thread A is inside HeldWriteLock, A skips locking here, and thread B
			// sees IsWriteLockHeld false, so B takes the lock and blocks until A calls
			// ReleaseWriteLock.
			bool bTakeLock = !(m_bUserWriteLockHeld && m_lock.IsWriteLockHeld);
			if (bTakeLock)
			{
				m_lock.EnterWriteLock();
			}
			try
			{
				m_list.Clear();
			}
			finally
			{
				if (bTakeLock)
				{
					m_lock.ExitWriteLock();
				}
			}
		}

		public bool Contains(T item)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.Contains(item);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// If the array is too small or the index is out of range, List.CopyTo throws, and the
		/// finally block still releases the read lock.
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex)
		{
			m_lock.EnterReadLock();
			try
			{
				m_list.CopyTo(array, arrayIndex);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int Count
		{
			get
			{
				m_lock.EnterReadLock();
				try
				{
					return m_list.Count;
				}
				finally
				{
					m_lock.ExitReadLock();
				}
			}
		}

		public int Capacity
		{
			get
			{
				m_lock.EnterReadLock();
				try
				{
					return m_list.Capacity;
				}
				finally
				{
					m_lock.ExitReadLock();
				}
			}
			// Setting a capacity below Count makes List throw ArgumentOutOfRangeException.
			set
			{
				m_lock.EnterWriteLock();
				try
				{
					m_list.Capacity = value;
				}
				finally
				{
					m_lock.ExitWriteLock();
				}
			}
		}

		public T this[int index]
		{
			get
			{
				m_lock.EnterReadLock();
				try
				{
					return m_list[index];
				}
				finally
				{
					m_lock.ExitReadLock();
				}
			}
			set
			{
				m_lock.EnterWriteLock();
				try
				{
					m_list[index] = value;
				}
				finally
				{
					m_lock.ExitWriteLock();
				}
			}
		}

		public bool IsReadOnly => false;

// manual write locking

		public void HeldWriteLock()
		{
			// Blocks until every reader and writer has left. The same thread must later call
			// ReleaseWriteLock, because ReaderWriterLockSlim ties a write lock to the thread that
			// entered it.
			m_lock.EnterWriteLock();
			m_bUserWriteLockHeld = true;
		}

		public void ReleaseWriteLock()
		{
			// The exit comes before the flag is cleared. If this thread does not hold the lock,
			// ExitWriteLock throws SynchronizationLockException and the flag is left as it was.
			m_lock.ExitWriteLock();
			m_bUserWriteLockHeld = false;
		}

// some additional helper methods

		public int IndexOf(T item)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.IndexOf(item);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public void Insert(int index, T item)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.Insert(index, item);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The predicate runs under the read lock, so any call it makes back into this list
		/// re-enters the lock and throws.
		/// </summary>
		public bool Exists(Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.Exists(match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public void RemoveAt(int index)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.RemoveAt(index);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The number of removed items that List.RemoveAll returns is discarded.
		/// </summary>
		public void RemoveAll(Predicate<T> match)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.RemoveAll(match);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Only the first equal item is removed.
		/// </summary>
		public bool Remove(T item)
		{
			m_lock.EnterWriteLock();
			try
			{
				return m_list.Remove(item);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}


#endregion

		/// <summary>
		/// The source is enumerated under the write lock. Passing this same LockingList throws,
		/// because its GetEnumerator tries to enter the read lock on a thread that already holds
		/// the write lock.
		/// </summary>
		public void AddRange(IEnumerable<T> collection)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.AddRange(collection);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The list must already be sorted. When the item is missing, the result is the bitwise
		/// complement of its insertion point; for example, searching for 4 in [1, 3, 5] returns ~2,
		/// which is -3.
		/// </summary>
		public int BinarySearch(T item)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.BinarySearch(item);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int BinarySearch(T item, IComparer<T> comparer)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.BinarySearch(item, comparer);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int BinarySearch(int index, int count, T item, IComparer<T> comparer)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.BinarySearch(index, count, item, comparer);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Builds a new list under the read lock, so later changes to this list do not affect the
		/// result.
		/// </summary>
		public List<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.ConvertAll(converter);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public T Find(Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.Find(match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public List<T> FindAll(Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindAll(match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Out-of-range start or count values make List throw, and the lock is still released.
		/// </summary>
		public int FindIndex(int startIndex, int count, Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindIndex(startIndex, count, match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int FindIndex(int startIndex, Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindIndex(startIndex, match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int FindIndex(Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindIndex(match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// Returns default(T) when nothing matches, so for value types a match equal to the default
		/// looks the same as no match.
		/// </summary>
		public T FindLast(Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindLast(match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int FindLastIndex(int startIndex, int count, Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindLastIndex(startIndex, count, match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int FindLastIndex(int startIndex, Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindLastIndex(startIndex, match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int FindLastIndex(Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.FindLastIndex(match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		/// <summary>
		/// The action runs under the read lock. Writers are blocked until it finishes, and any call
		/// from the action back into this list throws.
		/// </summary>
		public void ForEach(Action<T> action)
		{
			m_lock.EnterReadLock();
			try
			{
				m_list.ForEach(action);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}
		
		/// <summary>
		/// Walks the list without taking the lock, so it can be used while this thread holds the
		/// lock through HeldWriteLock, where ForEach would throw. Used outside that span, a
		/// concurrent writer can change the list during the walk, and List.ForEach then throws
		/// InvalidOperationException.
		/// </summary>
		public void ForEachWithoutLock(Action<T> action)
		{			
			m_list.ForEach(action);
		}

		/// <summary>
		/// Returns a separate shallow copy of the range, taken under the lock.
		/// </summary>
		public List<T> GetRange(int index, int count)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.GetRange(index, count);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int IndexOf(T item, int index)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.IndexOf(item, index);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int IndexOf(T item, int index, int count)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.IndexOf(item, index, count);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public void InsertRange(int index, IEnumerable<T> collection)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.InsertRange(index, collection);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		public int LastIndexOf(T item)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.LastIndexOf(item);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int LastIndexOf(T item, int index)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.LastIndexOf(item, index);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public int LastIndexOf(T item, int index, int count)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.LastIndexOf(item, index, count);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public void RemoveRange(int index, int count)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.RemoveRange(index, count);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		public void Reverse()
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.Reverse();
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		public void Reverse(int index, int count)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.Reverse(index, count);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The default comparer is used, so T must be comparable or Sort throws
		/// InvalidOperationException. The lock is released either way.
		/// </summary>
		public void Sort()
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.Sort();
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		public void Sort(Comparison<T> comparison)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.Sort(comparison);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		public void Sort(IComparer<T> comparer)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.Sort(comparer);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		public void Sort(int index, int count, IComparer<T> comparer)
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.Sort(index, count, comparer);
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Gives a snapshot array that later writes do not affect.
		/// </summary>
		public T[] ToArray()
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.ToArray();
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}

		public void TrimExcess()
		{
			m_lock.EnterWriteLock();
			try
			{
				m_list.TrimExcess();
			}
			finally
			{
				m_lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Returns true for an empty list.
		/// </summary>
		public bool TrueForAll(Predicate<T> match)
		{
			m_lock.EnterReadLock();
			try
			{
				return m_list.TrueForAll(match);
			}
			finally
			{
				m_lock.ExitReadLock();
			}
		}
	}
}
