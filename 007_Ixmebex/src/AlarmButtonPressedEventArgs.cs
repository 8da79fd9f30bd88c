/*
 * Event data for an alarm button press, carrying no fields.
 */
using System;

namespace Ixmebex
{
    namespace AlarmPage
    {
        public class AlarmButtonPressedEventArgs : EventArgs
        {
            public AlarmButtonPressedEventArgs() { }
        }
    }
}
