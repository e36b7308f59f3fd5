using Torrimex.Navsuite.Applications.AbstractChart;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.Applications.Chart
{
    /// <summary>
    /// The plain pane of the chart (no chart engine here): it shows the application's name, with
    /// the chart menu and its GoTo and WRT panels.
    /// </summary>
    public class ChartPaneForm : PlainPane
    {
        public ChartPaneForm(ApplicationType applicationType, string subType, string view)
            : base(applicationType, subType, view, "Chart", SharedUI.ApplicationMenu.ChartPane)
        {
            Controller = new ChartController(this);
        }

        private readonly Canvas _canvas = new Canvas();

        /// <summary>
        /// The chart's drawing surface: the chart pans, so the arrows pan it on the Standard product.
        /// </summary>
        public override Canvas GetCanvas()
        {
            return _canvas;
        }

        /// <summary>
        /// The chart pane's controller: shows the GoTo and WRT panels of its menu.
        /// </summary>
        private class ChartController : ControllerBase, IChartController
        {
            public ChartController(PaneBaseControl pane)
                : base(pane, SharedUI.ApplicationMenu.ChartPane)
            {
            }

            public void GoToGoToPanel()
            {
                Pane.SetMenuPanel("GoToPanel");
            }

            public void GoToWRTPanel()
            {
                Pane.SetMenuPanel("WRTPanel");
            }
        }
    }
}
