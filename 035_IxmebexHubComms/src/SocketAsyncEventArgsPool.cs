/*
 * Stack of reusable SocketAsyncEventArgs, with Push and Pop each locking the stack. Push rejects
 * null, and Pop returns the most recently pushed item.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Ixmebex.HubComms
{
    class SocketAsyncEventArgsPool
    {
        readonly Stack<SocketAsyncEventArgs> m_pool;

        public SocketAsyncEventArgsPool(int capacity)
        {
            // The capacity only presizes the stack; pushing beyond it still works.
            m_pool = new Stack<SocketAsyncEventArgs>(capacity);
        }
        public void Push(SocketAsyncEventArgs item)
        {
            if (null == item)
            {
                throw new ArgumentNullException("Items added to a SocketAsyncEventArgsPool cannot be null");
            }
            lock (m_pool)
            {
                m_pool.Push(item);
            }
        }
        public SocketAsyncEventArgs Pop()
        {
            lock (m_pool)
            {
                // Stack.Pop throws InvalidOperationException when the pool is empty.
                return m_pool.Pop();
            }
        }
        /// <summary>
        /// Count is read without taking the lock.
        /// </summary>
        public int Count { get { return m_pool.Count; } }

    }
}
