using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Entertainment
{
    /// <summary>
    /// The plain pane of CD Music (no such device here): it shows the application's name.
    /// </summary>
    public class CDMusicPaneForm : PlainPane
    {
        public CDMusicPaneForm(ApplicationType applicationType, string subType, string view)
            : base(applicationType, subType, view, "CD Music")
        {
        }
    }
}
