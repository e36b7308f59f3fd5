using System;
using Torrimex.Navsuite.Applications.Common;

namespace Torrimex.Navsuite.Applications.Entertainment
{
    public class DVDVideoPaneForm : PaneBaseControl
    {
    }
}
