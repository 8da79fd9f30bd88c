/*
 * Abstraction over the current time, which GetNow returns as a DateTime.
 */
using System;

namespace Ixmebex.HubComms
{
    public interface IDateTimeHandler
    {
        DateTime GetNow();
    }
}
