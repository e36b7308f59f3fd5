// Stand-in for the Windows network shares of this machine: the shares are the NAME=PATH lines
// of a small table file, Shares.txt in the program's folder, to which the net.exe stand-in
// (stubs/net.exe) adds a line for each "net share NAME=PATH".
using System;
using System.Collections.Generic;
using System.IO;

namespace Torrimex.Toolkit.NetworkTools
{
    public class Share
    {
        public string NetName { get; set; }

        public string Path { get; set; }
    }

    public class ShareCollection
    {
        /// <summary>
        /// The table file; child processes (net.exe) find it through NAVSUITE_SHARES.
        /// </summary>
        public static readonly string TableFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shares.txt");

        static ShareCollection()
        {
            Environment.SetEnvironmentVariable("NAVSUITE_SHARES", TableFile);
        }

        /// <summary>
        /// The shares of the table; a relative path is taken from the table's folder.
        /// </summary>
        public static IEnumerable<Share> LocalShares
        {
            get
            {
                List<Share> shares = new List<Share>();
                if (File.Exists(TableFile))
                {
                    foreach (string line in File.ReadAllLines(TableFile))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0)
                        {
                            shares.Add(new Share
                            {
                                NetName = line.Substring(0, split).Trim(),
                                Path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(TableFile), line.Substring(split + 1).Trim())
                            });
                        }
                    }
                }
                return shares;
            }
        }
    }

    public static class NetworkShareMapper
    {
        /// <summary>
        /// The local folder of the named share, or null when there is no such share.
        /// </summary>
        public static string GetLocalDirectory(string shareName)
        {
            foreach (Share share in ShareCollection.LocalShares)
            {
                if (String.Compare(share.NetName, shareName, true) == 0)
                {
                    return share.Path;
                }
            }
            return null;
        }
    }
}
