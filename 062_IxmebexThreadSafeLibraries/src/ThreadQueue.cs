using System;
using System.Collections.Concurrent;

namespace Ixmebex.ThreadSafe_Libraries
{
	/// <summary>
	/// Hands each queued item to the handler on its own thread, one at a time. A null item is the
	/// stop signal, so null items can never be processed.
	/// </summary>
	public class ThreadQueue<T> : IDisposable
	{
		bool m_bServiceQueue = true;
		private readonly BlockingCollection<T> m_serviceQueue;
		private readonly Func<T, bool> m_eventHandler;

		public ThreadQueue(Func<T, bool> eventHandler, int nMaxQueueDepth = 100)
		{			
			// Bounded to nMaxQueueDepth, 100 by default.
			m_serviceQueue = new BlockingCollection<T>(nMaxQueueDepth);
			if (eventHandler != null)
			{
				m_eventHandler = eventHandler;
				SimpleThread.Start(eventHandler.Method.Name, ServiceThreadQueue, true);
			}
		}

		public void Shutdown()
		{
			// For reference types, default(T) is null, and that stops the loop. For value types,
			// adding is completed instead, so the loop stops once the queue is drained. Add blocks
			// while the queue is full.
			if (default(T) == null)
				m_serviceQueue.Add(default(T));
			else
				m_serviceQueue.CompleteAdding();
		}

		public void QueueItem(T item)
		{
			// TryAdd with no timeout returns at once. When the queue is full, the item is dropped
			// silently.
			m_serviceQueue.TryAdd(item);
		}

		void ServiceThreadQueue()
		{
			while (m_bServiceQueue)
			{				
				try
				{					
					// wait for an entry in the queue to occur
					T item;
					if (!m_serviceQueue.TryTake(out item, -1))
					{
						m_bServiceQueue = false;
						continue;
					}
					
					// ignore shutdown item
					if (item != null)
					{
						// process the data received
						m_eventHandler.Invoke(item);
					}
					else
					{
						m_bServiceQueue = false;
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine($@"ThreadSafe_Libraries:ThreadQueue:ServiceThreadQueue {ex.Message}");
				}
			}
		}

		public void Dispose()
		{			
			m_bServiceQueue = false;
			// Completing adding wakes a worker blocked in Take, and the loop exits because the
			// flag is already false.
			try { m_serviceQueue.CompleteAdding(); } catch (ObjectDisposedException) { }
			m_serviceQueue.Dispose();
		}
	}
}
