using System;
using System.Collections.Generic;
using System.Net;

namespace Torrimex.Toolkit.NetworkTools
{
    public static class IPAddressListHelper
    {
        public static List<IPAddress> GetIPAddressList()
        {
            throw new NotImplementedException();
        }
    }
}
