using Torrimex.Navsuite.Common.Enumerations;

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// The pane of an application another node has suspended: it shows the message and the
    /// machine ("message|machine").
    /// </summary>
    public class UnavailablePane : PlainPane
    {
        public UnavailablePane(ApplicationType applicationType, string messageAndMachine)
            : base(applicationType, ApplicationBase.UnavailableSubType, messageAndMachine, applicationType.ToString())
        {
            Caption = applicationType + "\n" + (messageAndMachine ?? string.Empty).Replace('|', '\n');
        }
    }
}
