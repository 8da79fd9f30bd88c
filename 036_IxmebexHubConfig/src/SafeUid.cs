using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.HubConfig
{
  /// <summary>
  /// An internal class that hands out unique port ids and recycles freed ones.
  /// </summary>
  class SafeUid
  {
    readonly bool m_debug;

    /// <summary>
    /// Initialises an instance of this class.
    /// </summary>
    /// <param name="debug">Debug mode flag.</param>
    public SafeUid(bool debug)
    {
      m_debug = debug;
      // Id 0 is never handed out; it means "no id" when loading.
      m_maxUidSoFar = 1;
    }

    ushort m_maxUidSoFar;
    Stack<ushort> m_freedUids = new Stack<ushort>();

    /// <summary>
    /// Returns a port id, reusing a freed one where available.
    /// </summary>
    /// <returns>A new id.</returns>
    public ushort GetUid()
    {
      // Freed ids are reused first, most recently freed first; otherwise the counter grows, e.g.
      // 1, 2, 3.
      return m_freedUids.Count > 0 ? m_freedUids.Pop() :
        m_maxUidSoFar++;
    }

    /// <summary>
    /// Returns an id to the pool so that it can be reused.
    /// </summary>
    /// <param name="uid">The id to free.</param>
    public void FreeUid(ushort uid)
    {
      // Sanity check:
      if (m_freedUids.Contains(uid))
        return;

      m_freedUids.Push(uid);
    }

    /// <summary>
    /// Makes sure that after a set of id events, an incoming unit id will
    /// not be used as new ids, with the end result that both use the same id.
    /// </summary>
    /// <param name="uid">The id to reserve.</param>
    public void ReserveUid(ushort uid)
    {
      // Moves the counter past the id so new ids cannot collide with it, e.g. reserving 7 makes
      // the next new id 8.
      if (uid >= m_maxUidSoFar)
        m_maxUidSoFar = (ushort)(uid + 1);

      if (!m_freedUids.Contains(uid))
        return;

      // Removes the reserved id from the free pool. Popping into a new stack reverses the order of
      // the remaining ids.
      Stack<ushort> sa = new Stack<ushort>();
      while (m_freedUids.Count > 0)
      {
        var uid2 = m_freedUids.Pop();
        if (uid2 != uid) // Ignore this one
          sa.Push(uid2);
      }

      m_freedUids = sa;
    }

    /// <summary>
    /// Rebuilds the pool of free ids from all ids created so far
    /// that are not in the given list.
    /// </summary>
    public void FreeUnusedUids(ushort[] ids)
    {
      // Every id below the counter that is not in the list becomes free again; the list's own ids
      // stay taken.
      m_freedUids.Clear();
      for (ushort uid = 1; uid < m_maxUidSoFar; uid++)
        if (ids.All(id => id != uid))
          FreeUid(uid);
    }

    public string ReportUidUsage()
    {
      return string.Format("There are {0} used Uids, and Max Uid = {1}",
        m_freedUids.Count, m_maxUidSoFar);
    }
  }
}
