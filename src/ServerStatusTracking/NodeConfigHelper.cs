using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.DataCommon;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The node configuration: which node is the master, and whether this node simulates. It is
    /// kept as key=value lines in NodeConfig.txt in the node config folder of the data share,
    /// copied there from the shipped default when missing.
    /// </summary>
    public class NodeConfigHelper
    {
        #region Fields

        private const string FileName = "NodeConfig.txt";
        private const string MasterNodeKey = "MasterNode";
        private const string SimulateModeKey = "SimulateMode";

        private static readonly NodeConfigHelper _instance = new NodeConfigHelper();

        private readonly object _lock = new object();

        #endregion

        #region Events

        /// <summary>
        /// Raised before a new master node is written, with (new master, previous master).
        /// </summary>
        internal event Action<string, string> MasterNodeChanging;

        /// <summary>
        /// Raised after a new master node was written, with (new master, previous master).
        /// </summary>
        internal event Action<string, string> MasterNodeSet;

        #endregion

        #region Properties

        public static NodeConfigHelper Instance
        {
            get { return _instance; }
        }

        public string MasterNode
        {
            get { return Read()[MasterNodeKey]; }
            set
            {
                string previous = MasterNode;
                if (string.Equals(previous, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                Raise(MasterNodeChanging, value, previous);
                Write(MasterNodeKey, value);
                Raise(MasterNodeSet, value, previous);
            }
        }

        /// <summary>
        /// True when the master node is this machine (the name's case is ignored).
        /// </summary>
        public bool IsMaster
        {
            get { return string.Equals(MasterNode, Environment.MachineName, StringComparison.OrdinalIgnoreCase); }
        }

        public bool SimulateMode
        {
            get
            {
                string value;
                return Read().TryGetValue(SimulateModeKey, out value) && bool.Parse(value);
            }
        }

        #endregion

        #region File

        private static string FilePath
        {
            get { return Path.Combine(DataDirectoryHelper.NodeConfigPath, FileName); }
        }

        private Dictionary<string, string> Read()
        {
            lock (_lock)
            {
                if (!File.Exists(FilePath))
                {
                    FileSystemHelper.CopyDirectory(DataDirectoryHelper.NodeConfigDefaultPath, DataDirectoryHelper.NodeConfigPath, new string[] { FileName });
                }
                return File.ReadAllLines(FilePath)
                    .Where(line => line.Contains("="))
                    .ToDictionary(line => line.Substring(0, line.IndexOf('=')).Trim(), line => line.Substring(line.IndexOf('=') + 1).Trim());
            }
        }

        private void Write(string key, string value)
        {
            lock (_lock)
            {
                Dictionary<string, string> settings = Read();
                settings[key] = value;
                File.WriteAllLines(FilePath, settings.Select(pair => pair.Key + "=" + pair.Value));
            }
        }

        private static void Raise(Action<string, string> handler, string masterNode, string previousMasterNode)
        {
            if (handler != null)
            {
                handler(masterNode, previousMasterNode);
            }
        }

        #endregion
    }
}
