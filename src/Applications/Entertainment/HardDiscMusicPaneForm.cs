using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Entertainment
{
    /// <summary>
    /// The plain pane of Music (no such device here): it shows the application's name.
    /// </summary>
    public class HardDiscMusicPaneForm : PlainPane
    {
        public HardDiscMusicPaneForm(ApplicationType applicationType, string subType, string view)
            : base(applicationType, subType, view, "Music")
        {
        }
    }
}
