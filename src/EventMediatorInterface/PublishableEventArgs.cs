using System;

namespace Torrimex.Navsuite.EventMediatorInterface
{
    public class PublishableEventArgs
    {
    }
}
