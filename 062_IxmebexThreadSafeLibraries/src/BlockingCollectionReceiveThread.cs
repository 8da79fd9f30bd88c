using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Ixmebex.ThreadSafe_Libraries
{
	/// <summary>
	/// Base for a worker thread that takes items from BlockingCollectionReceivedQueue and passes
	/// each to ProcessReceivedData. Subclasses add to the queue and call StartDataServiceThread.
	/// </summary>
	public abstract class BlockingCollectionReceiveThread<T>
	{
		private bool m_bServiceRxThread;
		/// <summary>
		/// Starts signalled so the first StartDataServiceThread does not wait for a thread that
		/// never ran.
		/// </summary>
		private readonly ManualResetEvent m_threadFinished = new ManualResetEvent(true);
		private readonly ManualResetEvent m_threadStarted = new ManualResetEvent(true);
		private readonly string m_sThreadName;
		private const int m_threadTimeout = 1000;
		protected int m_nRxTimeOut = 100;
		protected abstract void ProcessReceivedData(T dataReceived);
		
		protected BlockingCollection<T> BlockingCollectionReceivedQueue { get; }

		protected BlockingCollectionReceiveThread(string sThreadName)
		{
			BlockingCollectionReceivedQueue = new BlockingCollection<T>();
			m_sThreadName = sThreadName;
		}

		/// <summary>
		/// Returns false if the previous thread did not finish within m_threadTimeout (1000 ms) or
		/// if starting the thread throws.
		/// </summary>
		protected bool StartDataServiceThread()
		{
			bool bRet = false;

			// stop any existing service thread
			StopDataServiceThread();
			// Reset before starting so the WaitOne below blocks until ServiceReceiveQueue signals
			// it.
			m_threadStarted.Reset();

			try
			{
				// check the thread is finished
				if (m_threadFinished.WaitOne(m_threadTimeout))
				{
					// start the new service thread
					SimpleThread.Start(m_sThreadName, ServiceReceiveQueue).Priority = ThreadPriority.Normal; // setting Priority = ThreadPriority.AboveNormal causes an exception
					
					// wait for the receive thread to start before exiting this function
					m_threadStarted.WaitOne();
					bRet = true;
				}
			}
			catch (Exception)
			{
				// Ignored        
			}
			return bRet;
		}

		/// <summary>
		/// Loop body for the service thread. It checks m_bServiceRxThread at most every
		/// m_nRxTimeOut ms, so a stop is seen within about that time plus the length of one
		/// ProcessReceivedData call.
		/// </summary>
		private void ServiceReceiveQueue()
		{
			// m_threadFinished is reset here on the worker, not in StartDataServiceThread.
			m_threadFinished.Reset();
			m_bServiceRxThread = true;

			// signal the service thread has started, then start the main loop
			m_threadStarted.Set();
			while (m_bServiceRxThread)
			{
				try
				{
					// wait for a new rx'ed data structure, timeout after 100ms and check whether the thread should continue
					if (BlockingCollectionReceivedQueue.TryTake(out T dataReceived, m_nRxTimeOut))
					{
						ProcessReceivedData(dataReceived);
					}
				}
				catch (Exception ex)
				{
					// An exception from ProcessReceivedData is written to debug output, and the
					// loop carries on with the next item.
					System.Diagnostics.Debug.WriteLine($"Exception while processing rx'ed data : {ex}");
				}
			}
			m_threadFinished.Set();
		}

		/// <summary>
		/// Returns false if the thread is still running after 1000 ms. Items left in the queue stay
		/// there and are not processed.
		/// </summary>
		protected bool StopDataServiceThread()
		{
			// no need to do anything if the thread is not running
			if (!m_bServiceRxThread)
				return true;

			bool bRet = false;

			// stop the service thread from processing any more data
			m_bServiceRxThread = false;

			// wait for the thread to close
			if (m_threadFinished.WaitOne(m_threadTimeout))
			{
				// successfully closed the thread, return success
				bRet = true;
			}

			return bRet;
		}   
	}
}
