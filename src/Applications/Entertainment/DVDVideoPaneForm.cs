using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Entertainment
{
    /// <summary>
    /// The plain pane of DVD Video (no such device here): it shows the application's name.
    /// </summary>
    public class DVDVideoPaneForm : PlainPane
    {
        public DVDVideoPaneForm(ApplicationType applicationType, string subType, string view)
            : base(applicationType, subType, view, "DVD Video")
        {
        }
    }
}
