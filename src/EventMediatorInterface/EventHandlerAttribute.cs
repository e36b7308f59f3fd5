using System;

namespace Torrimex.Navsuite.EventMediatorInterface
{
    public class EventHandlerAttribute : Attribute
    {
        public EventHandlerAttribute(Type eventArgsType)
        {
        }
        public EventHandlerAttribute(Type eventArgsType, bool marshalToGuiThread)
        {
        }
    }
}
