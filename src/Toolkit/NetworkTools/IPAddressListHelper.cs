using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Torrimex.Toolkit.NetworkTools
{
    public static class IPAddressListHelper
    {
        /// <summary>
        /// The unicast addresses of this machine's network interfaces.
        /// </summary>
        public static List<IPAddress> GetIPAddressList()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(networkInterface => networkInterface.GetIPProperties().UnicastAddresses)
                .Select(address => address.Address)
                .ToList();
        }
    }
}
