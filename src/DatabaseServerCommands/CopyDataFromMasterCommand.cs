using System.Diagnostics;
using Torrimex.Navsuite.Core.Commands;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.DatabaseServerCommands
{
    /// <summary>
    /// Takes the data from the new master. The data lives on the shared data folder that every
    /// node uses, so the copy is a refresh of the cached data sets, after which navigation data
    /// updates run again.
    /// </summary>
    public class CopyDataFromMasterCommand : ICommand
    {
        private readonly bool _localData;
        private readonly bool _globalData;
        private readonly bool _overwriteNewer;
        private readonly string _masterNodeName;

        public CopyDataFromMasterCommand(bool localData, bool globalData, bool overwriteNewer, string masterNodeName)
        {
            _localData = localData;
            _globalData = globalData;
            _overwriteNewer = overwriteNewer;
            _masterNodeName = masterNodeName;
        }

        public void Execute()
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, string.Format(
                "Copying data from master {0} (local: {1}, global: {2}, overwrite newer: {3})",
                _masterNodeName, _localData, _globalData, _overwriteNewer));
            DataCache.Instance.RefreshAllDataSets();
            DataCache.Instance.NavigationDataUpdatesEnabled = true;
        }
    }
}
