/*
 * Provides one process-wide Prism event aggregator and a string-payload event that is published
 * when a stop button is clicked.
 */
using Prism.Events;
using System.Diagnostics.CodeAnalysis;

namespace TALRARIO.View.Controls.Dilution
{
    public static class EventAggregatorProvider
    {
        /// <summary>
        /// Created once by the static initializer, so every caller shares the same subscriptions.
        /// </summary>
        public static IEventAggregator EventAggregator { get; }   
                                                                  = new EventAggregator();
    }
}

namespace TALRARIO.View.Controls.Dilution
{
    public class StopButtonClickedEvent : PubSubEvent<string>
    {
        public StopButtonClickedEvent()
        {
        }
    }
}
