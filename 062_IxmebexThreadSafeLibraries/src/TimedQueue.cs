/*
 * Collects items and hands them in batches to a handler on one worker thread. QueueItem only
 * enqueues. The worker waits out each timeout, drains every queued item, calls the handler once
 * per item and then reports the batch size to the completion callback. Shutdown clears the flag,
 * and the worker then stops after its current wait and drain.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Ixmebex.ThreadSafe_Libraries
{
	public class TimedQueue<T>
	{
		bool m_bServiceQueue;
		private readonly AutoResetEvent m_autoResetEvent = new AutoResetEvent(false);
		private readonly ConcurrentQueue<T> m_serviceQueue  = new ConcurrentQueue<T>();
		private TimeSpan Timeout { get; }
		private readonly Func<T, bool> m_eventHandler;
		private readonly Func<int, bool> m_eventComplete;

		public TimedQueue(Func<T, bool> eventHandler, Func<int, bool> completeEvent, TimeSpan timeout)
		{
			Timeout = timeout;
			if (eventHandler != null)
			{
				m_bServiceQueue = true;
				m_eventHandler = eventHandler;
				m_eventComplete = completeEvent;
				SimpleThread.Start(eventHandler.Method.Name, ServiceTimeQueue, true);
			}
		}

		public void Shutdown()
		{
			m_bServiceQueue = false;
		}

		public void QueueItem(T item)
		{			
			m_serviceQueue.Enqueue(item);
		}
		
		void ServiceTimeQueue()
		{
			while (m_bServiceQueue)
			{
				// wait for the timed period
				m_autoResetEvent.WaitOne(Timeout);
				
				// The count is taken before draining. If 3 items are queued and 1 more arrives
				// during the drain, the handler runs 4 times but the completion callback receives
				// 3.
				int nQueued = m_serviceQueue.Count;
				while (m_serviceQueue.TryDequeue(out T item))
				{
					try
					{
						m_eventHandler.Invoke(item);
					}
					catch (Exception)
					{
						// Ignored
					}
				}

				// Empty intervals do not invoke the completion callback.
				if (nQueued > 0)
				{
					m_eventComplete?.Invoke(nQueued);
				}
			}
		}
	}
}
