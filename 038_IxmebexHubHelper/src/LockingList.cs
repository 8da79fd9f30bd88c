/*
 * Wraps a List<T> behind one ReaderWriterLockSlim so many threads may read at once while writes
 * are exclusive. Nearly every member enters the read or write lock, calls the matching List<T>
 * member and exits in finally. Enumeration works on a copy taken under the read lock. For several
 * adds as one unit, a caller calls HeldWriteLock, then Add or Clear, which skip their own locking
 * on that thread, and finally ReleaseWriteLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime;

namespace Ixmebex.HubHelper
{
   /// <summary>
   /// Creates a synchronized wrapper around a List. This can be used basically as a replacement for List<T>
   /// But it locks the list under read and write
   /// </summary>
   public class LockingList<T> : IList<T>
   {
      /// <summary>
      /// Created with the default no-recursion policy: one thread cannot enter this lock twice, in
      /// read or write mode, or move from read to write.
      /// </summary>
      private readonly ReaderWriterLockSlim m_lock = new ReaderWriterLockSlim();
      /// <summary>
      /// The only storage; after construction every access except ForEachWithoutLock goes through
      /// m_lock.
      /// </summary>
      private readonly List<T> m_list;

      [TargetedPatchingOptOut( "Performance critical to inline across NGen image boundaries")]
      public LockingList( ushort capacity)
      {
         // The capacity is a ushort, so the initial reservation is at most 65535 elements; the
         // list still grows past that.
         m_list = new List<T>( capacity);
      }

      [TargetedPatchingOptOut( "Performance critical to inline across NGen image boundaries")]
      public LockingList()
      {
         m_list = new List<T>();
      }

      public LockingList(IEnumerable<T> collection)
      {
         m_list = new List<T>( collection);
      }

      public IEnumerator<T> GetEnumerator()
      {
         m_lock.EnterReadLock();
         try
         {
            // Copies the list under the read lock and enumerates the copy, so a foreach holds no
            // lock and never sees, or fails on, changes made after this call.
            return new List<T>( m_list).GetEnumerator();
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      /// <summary>
      /// This forces a write lock for us to use with AddWithoutLock. This lock will not be released until
      /// ReleaseWriteLock() is called.
      /// </summary>
      public void HeldWriteLock()
      {
         // Blocks until no reader or writer holds the lock. Must be paired with ReleaseWriteLock
         // on the same thread, or every other reader and writer waits for ever.
         m_lock.EnterWriteLock();
         m_bUserWriteLockHeld = true;
      }
      public void ReleaseWriteLock()
      {
         // ExitWriteLock throws SynchronizationLockException if this thread does not hold the
         // write lock, so an unpaired call fails before the flag is cleared.
         m_lock.ExitWriteLock();
         m_bUserWriteLockHeld = false;
      }

      /// <summary>
      /// Set only between HeldWriteLock and ReleaseWriteLock. With IsWriteLockHeld, it lets Add and
      /// Clear skip locking on the thread that already holds the lock.
      /// </summary>
      private bool m_bUserWriteLockHeld = false;

      public void Add(T item)
      {
         // The lock state is read once, before the change, so the enter and exit calls pair.
         bool bTakeLock = !( m_bUserWriteLockHeld && m_lock.IsWriteLockHeld);
         // IsWriteLockHeld is per thread. Example: after HeldWriteLock on thread A, Add on A skips
         // the lock, while Add on thread B sees false for itself, takes the lock and waits.
         if ( bTakeLock)
            m_lock.EnterWriteLock();
         try
         {
            m_list.Add( item);
         }
         finally
         {
            if ( bTakeLock)
               m_lock.ExitWriteLock();
         }
      }

      public void Clear()
      {
         // Same rule as Add, so Clear can run inside a HeldWriteLock section without entering the
         // lock again.
         bool bTakeLock = !( m_bUserWriteLockHeld && m_lock.IsWriteLockHeld);
         if ( bTakeLock)
            m_lock.EnterWriteLock();
         try
         {
            m_list.Clear();
         }
         finally
         {
            if ( bTakeLock)
               m_lock.ExitWriteLock();
         }
      }

      public bool Contains(T item)
      {
         m_lock.EnterReadLock();
         try
         {
            return m_list.Contains( item);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }

      public void ForEachWithoutLock(Action<T> action)
      {
         // Walks the live list with no lock. If another thread changes the list during the walk,
         // List.ForEach can throw InvalidOperationException; holding HeldWriteLock first keeps
         // writers out.
         m_list.ForEach( action);
      }
      public int IndexOf(T item)
      {
         m_lock.EnterReadLock();
         try
         {
            return m_list.IndexOf( item);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }
      public void Insert(int index, T item)
      {
         // Insert and the other mutators below always enter the write lock, so calling them
         // between HeldWriteLock and ReleaseWriteLock on the same thread throws
         // LockRecursionException.
         m_lock.EnterWriteLock();
         try
         {
            m_list.Insert( index, item);
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }
      public bool Exists(Predicate<T> match)
      {
         m_lock.EnterReadLock();
         try
         {
            // The predicate runs while the read lock is held; if it calls any locking member of
            // this list, the lock is entered again on the same thread and throws
            // LockRecursionException.
            return m_list.Exists( match);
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
            // List<T> checks the index; an out-of-range index throws ArgumentOutOfRangeException
            // and finally still releases the lock.
            m_list.RemoveAt( index);
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }
      public void RemoveAll(Predicate<T> match)
      {
         m_lock.EnterWriteLock();
         try
         {
            // The count of removed items that List.RemoveAll returns is discarded.
            m_list.RemoveAll( match);
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }

      public bool Remove(T item)
      {
         m_lock.EnterWriteLock();
         try
         {
            return m_list.Remove( item);
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }
      public void CopyTo(T[] array, int arrayIndex)
      {
         m_lock.EnterReadLock();
         try
         {
            // Copies under the read lock, so the array receives a consistent snapshot; it needs
            // room for Count items from arrayIndex.
            m_list.CopyTo( array, arrayIndex);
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
               // The value can change as soon as the lock is released, so a later index based on
               // it may be out of range.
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
         set
         {
            m_lock.EnterWriteLock();
            try
            {
               // Setting a capacity below Count throws ArgumentOutOfRangeException from List<T>.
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

      public bool IsReadOnly
      {
         get { return false; }
      }

      public void AddRange(IEnumerable<T> collection)
      {
         m_lock.EnterWriteLock();
         try
         {
            // The collection is enumerated while the write lock is held, so no reader sees a
            // partly added range.
            m_list.AddRange( collection);
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }

      public int BinarySearch(T item)
      {
         m_lock.EnterReadLock();
         try
         {
            // Gives a meaningful index only if the list is sorted by the same ordering. A miss
            // returns the bitwise complement of the insertion point, e.g. ~2 == -3 when the item
            // belongs at index 2.
            return m_list.BinarySearch( item);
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
            return m_list.BinarySearch( item, comparer);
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
            return m_list.BinarySearch( index, count, item, comparer);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }

      public List<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
      {
         m_lock.EnterReadLock();
         try
         {
            // Returns a new List<TOutput>; the converter runs under the read lock for each
            // element.
            return m_list.ConvertAll( converter);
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
            // Returns default(T) when nothing matches, which for value types cannot be told apart
            // from a matching element equal to default.
            return m_list.Find( match);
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
            // The result is a new list, so callers can use it without the lock, but the items
            // themselves are shared.
            return m_list.FindAll( match);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }

      public int FindIndex(int startIndex, int count, Predicate<T> match)
      {
         m_lock.EnterReadLock();
         try
         {
            return m_list.FindIndex( startIndex, count, match);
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
            return m_list.FindIndex( startIndex, match);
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
            return m_list.FindIndex( match);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }

      public T FindLast(Predicate<T> match)
      {
         m_lock.EnterReadLock();
         try
         {
            return m_list.FindLast( match);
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
            return m_list.FindLastIndex( startIndex, count, match);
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
            return m_list.FindLastIndex( startIndex, match);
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
            return m_list.FindLastIndex( match);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }

      public void ForEach(Action<T> action)
      {
         m_lock.EnterReadLock();
         try
         {
            // The action runs with the read lock held; calling any locking member of this list
            // from it throws LockRecursionException.
            m_list.ForEach( action);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }

      public List<T> GetRange(int index, int count)
      {
         m_lock.EnterReadLock();
         try
         {
            // Returns a shallow copy of the range, not a view, so later changes to this list do
            // not show in it.
            return m_list.GetRange( index, count);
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
            return m_list.IndexOf( item, index);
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
            return m_list.IndexOf( item, index, count);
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
            m_list.InsertRange( index, collection);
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
            return m_list.LastIndexOf( item);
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
            return m_list.LastIndexOf( item, index);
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
            return m_list.LastIndexOf( item, index, count);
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
            m_list.RemoveRange( index, count);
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
            // Reverses in place under the write lock, so readers see either the old or the new
            // order, never a mix.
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
            m_list.Reverse( index, count);
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }

      public void Sort()
      {
         m_lock.EnterWriteLock();
         try
         {
            // Uses the default comparer for T and throws InvalidOperationException if T cannot be
            // compared. The sort is not stable.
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
            m_list.Sort( comparison);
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
            m_list.Sort( comparer);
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
            m_list.Sort( index, count, comparer);
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }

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
            // Releases unused capacity; it takes the write lock because it may reallocate the
            // backing array.
            m_list.TrimExcess();
         }
         finally
         {
            m_lock.ExitWriteLock();
         }
      }

      public bool TrueForAll(Predicate<T> match)
      {
         m_lock.EnterReadLock();
         try
         {
            // True for an empty list, since no element can fail the predicate.
            return m_list.TrueForAll( match);
         }
         finally
         {
            m_lock.ExitReadLock();
         }
      }
   }
}
