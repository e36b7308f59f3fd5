// Stand-in for the Welmelio SimNet bus library. There is no bus here: the address is a fixed
// setting of the stand-in, and BusOn/BusOff are raised only by RaiseBusOn/RaiseBusOff.
using System;

namespace Welmelio.SimNet
{
    public static class SimNetDllImport
    {
        /// <summary>
        /// The SimNet address of this unit.
        /// </summary>
        public static byte Address = 1;

        public static byte ubGetSimNetAddress()
        {
            return Address;
        }
    }

    public static class SimNetMulticastEvents
    {
        public static event EventHandler BusOn;
        public static event EventHandler BusOff;

        public static void RaiseBusOn()
        {
            EventHandler handler = BusOn;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        public static void RaiseBusOff()
        {
            EventHandler handler = BusOff;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
