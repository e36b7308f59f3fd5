// Stand-in for the Welmelio Pegasus library, the unit's own NMEA 2000 interface: it keeps
// the unit's unique id (setting Nmea2000UniqueId of App.config) and the address it is given;
// UsbConnect has no device to connect to.
namespace Welmelio.Pegasus
{
    public class PegasusInterface
    {
        private static readonly PegasusInterface _instance = new PegasusInterface();

        public static PegasusInterface Instance
        {
            get { return _instance; }
        }

        public uint Nmea2000UniqueId
        {
            get { return uint.Parse(System.Configuration.ConfigurationManager.AppSettings["Nmea2000UniqueId"] ?? "0"); }
        }

        public uint Nmea2000Address { get; set; }

        public void UsbConnect()
        {
        }
    }
}
