using System;
using Torrimex.Navsuite.Core.Commands;

namespace Torrimex.Navsuite.DatabaseServerCommands
{
    public class FlushAndDisableNavigationDataUpdates : ICommand
    {
        public FlushAndDisableNavigationDataUpdates()
        {
        }
    }
}
