namespace Torrimex.Navsuite.Applications.AbstractChart
{
    /// <summary>
    /// The controller of a chart pane: shows its GoTo and WRT menu panels.
    /// </summary>
    public interface IChartController
    {
        void GoToGoToPanel();
        void GoToWRTPanel();
    }
}
