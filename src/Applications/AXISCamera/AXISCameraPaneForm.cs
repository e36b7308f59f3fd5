using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.AXISCamera
{
    public class AXISCameraPaneForm : PaneBaseControl
    {
    }
}
