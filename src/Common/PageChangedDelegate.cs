using System;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The handler type for PageChangedEventArgs.
    /// </summary>
    public delegate void PageChangedDelegate(object sender, PageChangedEventArgs e);
}
