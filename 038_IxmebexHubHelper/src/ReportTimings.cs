/*
 * Records elapsed-time markers after Init and hands them to a caller-supplied reporter once, after
 * which recording stops until Init is called again.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.HubHelper
{
   static public class ReportTimings
   {
      static private bool s_recording = false;
      static private DateTime s_dateTime = System.DateTime.UtcNow;
      static private readonly List< Tuple<TimeSpan, string, string>> s_snapshots
         = new List<Tuple<TimeSpan, string, string>>();

      static public void Init()
      {
         s_recording = true;
         // Snapshots left from an earlier Init are kept, with offsets from the old start.
         s_dateTime = System.DateTime.UtcNow;
      }

      static public void Snapshot( string src, string msg)
      {
         if ( !s_recording)
            return;

         // The offset is measured from the last Init; e.g. a snapshot 1.5 s later is reported as
         // "msg 1.5 seconds".
         var snap = new Tuple<TimeSpan,string,string>( DateTime.UtcNow - s_dateTime, src, msg);
         s_snapshots.Add( snap);
      }

      static public void ReportSnaps( Action<string,string> report)
      {
         if ( !s_recording)
            return;

         foreach ( var snap in s_snapshots)
         {
            report( snap.Item2, $"{snap.Item3} {snap.Item1.TotalSeconds} seconds");
         }
         s_recording = false;
         s_snapshots.Clear();
      }
   }
}
