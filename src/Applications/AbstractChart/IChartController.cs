using System;

namespace Torrimex.Navsuite.Applications.AbstractChart
{
    public interface IChartController
    {
        void GoToGoToPanel();
        void GoToWRTPanel();
    }
}
