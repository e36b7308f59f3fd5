// Stand-in for the Welmelio SimNet bus library. There is no bus here: the address is a fixed
// setting of the stand-in, BusOn/BusOff are raised only by RaiseBusOn/RaiseBusOff, and the data
// sources on the bus are those the setting SimNetDataSources of App.config names (NMEA 2000
// unique ids, separated by commas; none by default) and those a test's own call adds.
using System;
using System.Collections.Generic;
using System.Configuration;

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

    public static class SimNetDataSources
    {
        /// <summary>
        /// The time in milliseconds the bus takes for one step of a data source selection.
        /// </summary>
        public const int StepTime = 500;

        private static readonly List<uint> _onBus = new List<uint>();

        static SimNetDataSources()
        {
            foreach (string id in (ConfigurationManager.AppSettings["SimNetDataSources"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _onBus.Add(uint.Parse(id.Trim()));
            }
        }

        /// <summary>
        /// The data sources on the bus, by their NMEA 2000 unique ids.
        /// </summary>
        public static List<uint> OnBus
        {
            get { return _onBus; }
        }
    }
}
