using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Chart
{
    public class ChartPaneForm : PaneBaseControl
    {
    }
}
