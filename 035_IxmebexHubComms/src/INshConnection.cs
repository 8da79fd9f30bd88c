/*
 * Connection that also accepts a schedule time and reports its last command time.
 */
using System;

namespace Ixmebex.HubComms
{
    public interface INshConnection : IConnection
    {
        void SetSchedule(DateTimeOffset schedule);
        DateTimeOffset LastCommandTime { get; }
    }
}
