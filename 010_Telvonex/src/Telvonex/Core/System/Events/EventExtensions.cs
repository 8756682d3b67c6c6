using System;
using System.Collections.Specialized;

namespace Telvonex.Core.System.Events
{
    /// <summary>
    /// Provides headspace syntatic convenienve on eventhandler invocation.
    /// Enables trivial raising of events.
    /// </summary>
    /// <example>
    //          Verbose Implementation
    //          
    //          // implicitly thread safe, as it returns the current value before, and resets it immediately after
    //          var localRef = OnEventRaised; // in a thread safe way, create a reference to the event.
    //          if(localRef != null){
    //              // in a thread safe way, this event might not longer be null by the time the code gets here,
    //              // but the reference we got earlier would keep the event object referenced.
    //              localRef(this, EventArgs.Empty)
    //          }
    //          
    //          
    //          Equivalent Implementation &amp; Potential Head Scratch
    //          
    //          OnEventRaised.SafeRaise(this, EventArgs.Empty)
    /// </example>
    public static class EventExtensions
    {
        /// <summary>Raise this event in a thread safe way.</summary>
        /// <param name="source">event that is to be raised</param>
        /// <param name="sender">The object that raises this event</param>
        /// <param name="e">contextual parameters which are available as arguments to event subscribers</param>
        public static void SafeRaise(this EventHandler source, object sender, EventArgs e)
        => source?.Invoke(sender, e);

        /// <summary>Raise this event in a thread safe way.</summary>
        /// <typeparam name="T">Type of the contextual parameter when the event is raised</typeparam>
        /// <param name="source">event that is to be raised</param>
        /// <param name="sender">The object that raises this event</param>
        /// <param name="e">contextual parameters which are available as arguments to event subscribers</param>
        public static void SafeRaise<T>(this EventHandler<T> source, object sender, T e) where T : EventArgs 
        => source?.Invoke(sender, e);

        /// <summary>Raise this event in a thread safe way.</summary> 
        /// <param name="source">The event handler which you are raising.</param>
        /// <param name="sender">The object that raises this event</param>
        /// <param name="e">contextual parameters which are available as arguments to event subscribers</param>
        public static void SafeRaise(this NotifyCollectionChangedEventHandler source, object sender, NotifyCollectionChangedEventArgs e)
        => source?.Invoke(sender, e);
    }
}
