/*
 * Buffers timestamped value arrays and hands them out in batches. SetValue appends under m_sync.
 * GetHistory copies every entry and empties the store under the same lock, so each entry is
 * returned once. It returns null instead of an empty list when the store looks empty at the time
 * of the call.
 */
using System;
using System.Collections.Generic;
using Ixmebex.ThreadSafe_Libraries;

namespace Ixmebex.MessageParser
{
    // ReSharper disable SA1649

    internal class DvlHistoryValues<T>
    {
        public IEnumerable<Tuple<DateTime, T[]>> GetHistory()
        {
            // The count is checked before the lock is taken, so an entry added just after the
            // check waits for the next call.
            if (m_values.Count == 0) return null;

            var copy = new List<Tuple<DateTime, T[]>>();
            lock (m_sync)
            {
                m_values.ForEach(x => { copy.Add(x); });
                m_values.Clear();
            }

            return copy;
        }

        public void SetValue(DateTime tm, T[] data)
        {
            lock (m_sync)
            {
                m_values.Add(new Tuple<DateTime, T[]>(tm, data));
            }
        }

        public void Clear()
        {
            m_values.Clear();
        }

        private readonly LockingList<Tuple<DateTime, T[]>> m_values = new LockingList<Tuple<DateTime, T[]>>();

        private readonly object m_sync = new object();
    }
}
