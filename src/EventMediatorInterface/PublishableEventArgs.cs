namespace Torrimex.Navsuite.EventMediatorInterface
{
    /// <summary>
    /// An event that can be published through the event mediator. It keeps the values it was
    /// built from, in order, so a handler can take them as its parameters.
    /// </summary>
    public class PublishableEventArgs
    {
        public PublishableEventArgs(params object[] values)
        {
            Values = values;
        }

        public object[] Values { get; private set; }
    }
}
