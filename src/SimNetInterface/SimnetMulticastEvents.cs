using System;

namespace Torrimex.Navsuite.SimNetInterface
{
    public static class SimnetMulticastEvents
    {
        public static event Action<byte> AddressChanged;
    }
}
