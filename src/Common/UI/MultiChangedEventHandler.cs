using System;

namespace Torrimex.Navsuite.Common.UI
{
    public delegate void MultiChangedEventHandler(object sender, MultiChangedEventArgs e);
}
