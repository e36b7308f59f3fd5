using System;
using Torrimex.Navsuite.CMapHelper;

namespace Torrimex.Navsuite.SharedLocalModules
{
    /// <summary>
    /// Shared module handler for the chart: initialising it asks the chart service
    /// and raises InitializeSucceeded or InitializeFailed.
    /// </summary>
    public class ChartHandler : SharedModuleHandler
    {
        public event EventHandler InitializeSucceeded;
        public event EventHandler InitializeFailed;

        public override void Initialize()
        {
            base.Initialize();
            EventHandler handler = CmapServiceHelper.ServiceRunning ? InitializeSucceeded : InitializeFailed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
