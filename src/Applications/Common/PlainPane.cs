using System.Windows.Forms;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.SharedUI;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.Applications.Common
{
    /// <summary>
    /// The pane of an application whose renderer or device this machine lacks: it shows the
    /// application's name (and its subtype), with the plain pane menu.
    /// </summary>
    public class PlainPane : PaneBaseControl
    {
        public PlainPane(ApplicationType applicationType, string subType, string view, string caption)
            : this(applicationType, subType, view, caption, SharedUI.ApplicationMenu.PlainPane)
        {
        }

        protected PlainPane(ApplicationType applicationType, string subType, string view, string caption, ApplicationMenu menu)
            : base(applicationType, subType, view)
        {
            Caption = string.IsNullOrEmpty(subType) ? LT.Get(caption) : LT.Get(caption) + "\n" + subType;
            Controller = new ControllerBase(this, menu);
        }

        /// <summary>
        /// The text the pane shows.
        /// </summary>
        public string Caption { get; protected set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Caption, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
