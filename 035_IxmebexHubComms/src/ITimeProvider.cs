/*
 * Source of the current time as a UTC DateTimeOffset, read through UtcNow.
 */
using System;

namespace Ixmebex.HubComms
{
    public interface ITimeProvider
    {
        DateTimeOffset UtcNow { get; }
    }
}
