// Stand-in for the Welmelio Pegasus library, the unit's own NMEA 2000 interface: it keeps
// the unique id and the address it is given; UsbConnect has no device to connect to.
namespace Welmelio.Pegasus
{
    public class PegasusInterface
    {
        private static readonly PegasusInterface _instance = new PegasusInterface();

        public static PegasusInterface Instance
        {
            get { return _instance; }
        }

        public uint Nmea2000UniqueId { get; set; }

        public uint Nmea2000Address { get; set; }

        public void UsbConnect()
        {
        }
    }
}
