using System;

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    public class AxisCameraAddedEventArgs
    {
    }
}
