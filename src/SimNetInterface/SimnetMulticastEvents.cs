using System;

namespace Torrimex.Navsuite.SimNetInterface
{
    /// <summary>
    /// Events multicast by the SimNet interface: AddressChanged gives this unit's new bus address.
    /// </summary>
    public static class SimnetMulticastEvents
    {
        public static event Action<byte> AddressChanged;
    }
}
