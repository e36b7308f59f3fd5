using Torrimex.Navsuite.Core.Commands;
using Torrimex.Navsuite.DataCaching;

namespace Torrimex.Navsuite.DatabaseServerCommands
{
    /// <summary>
    /// Stops navigation data updates reaching the data cache, before data is copied from a new master.
    /// </summary>
    public class FlushAndDisableNavigationDataUpdates : ICommand
    {
        public void Execute()
        {
            DataCache.Instance.NavigationDataUpdatesEnabled = false;
        }
    }
}
