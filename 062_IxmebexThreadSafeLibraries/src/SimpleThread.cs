/*
 * Creates, names and starts a thread in one call and returns it already running. By default it is
 * a background thread at normal priority, so it does not keep the process alive. The second
 * overload passes one object argument to the thread.
 */
using System.Threading;

namespace Ixmebex.ThreadSafe_Libraries
{
	public static class SimpleThread
	{
		public static Thread Start(string sName, ThreadStart serviceThreadHandler, bool bRunInBackground = true, ThreadPriority priority = ThreadPriority.Normal)
		{
			Thread newThread = new Thread(serviceThreadHandler)
				{ Priority = priority, IsBackground = bRunInBackground, Name = sName };
			newThread.Start();
			return newThread;
		}

		public static Thread Start(string sName, ParameterizedThreadStart serviceThreadHandler, object threadParameter, bool bRunInBackground = true, ThreadPriority priority = ThreadPriority.Normal)
		{
			Thread newThread = new Thread(serviceThreadHandler)
				{ Priority = priority, IsBackground = bRunInBackground, Name = sName };
			newThread.Start(threadParameter);
			return newThread;
		}
	}
}
