using System;
using System.IO;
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
            get { return Settings.Get(MasterNodeKey); }
            set
            {
                string previous = MasterNode;
                if (string.Equals(previous, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                Raise(MasterNodeChanging, value, previous);
                Settings.Set(MasterNodeKey, value);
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
            get { return bool.Parse(Settings.Get(SimulateModeKey) ?? bool.FalseString); }
        }

        #endregion

        #region File

        /// <summary>
        /// The node config file, copied from the shipped default when missing.
        /// </summary>
        private SettingsFile Settings
        {
            get
            {
                string path = Path.Combine(DataDirectoryHelper.NodeConfigPath, FileName);
                lock (_lock)
                {
                    if (!File.Exists(path))
                    {
                        FileSystemHelper.CopyDirectory(DataDirectoryHelper.NodeConfigDefaultPath, DataDirectoryHelper.NodeConfigPath, new string[] { FileName });
                    }
                }
                return new SettingsFile(path);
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
