using System;

namespace Torrimex.Navsuite.Applications.Entertainment
{
    /// <summary>
    /// The handler type used when the video screen is clicked.
    /// </summary>
    public delegate void VideoScreenClickedDelegate(object sender, EventArgs e);
}
