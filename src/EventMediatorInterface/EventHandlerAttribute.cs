using System;

namespace Torrimex.Navsuite.EventMediatorInterface
{
    /// <summary>
    /// Marks a method that the event mediator calls when an event of EventArgsType is published.
    /// With MarshalToGuiThread the call is made on the GUI thread.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class EventHandlerAttribute : Attribute
    {
        public EventHandlerAttribute(Type eventArgsType)
            : this(eventArgsType, false)
        {
        }

        public EventHandlerAttribute(Type eventArgsType, bool marshalToGuiThread)
        {
            EventArgsType = eventArgsType;
            MarshalToGuiThread = marshalToGuiThread;
        }

        public Type EventArgsType { get; private set; }

        public bool MarshalToGuiThread { get; private set; }
    }
}
