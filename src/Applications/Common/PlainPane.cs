// Stand-in for the renderers and device players of the applications that are not rebuilt here
// (chart, radar, echo, 3D chart, highway, position, instruments, weather, help, cameras,
// entertainment): the pane shows the application's name, and logs each zoom, pan, pan end,
// boat, MOB and event mark asked of it and changes nothing.
using System.Diagnostics;
using System.Windows.Forms;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Logging;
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
        private readonly string _name;

        public PlainPane(ApplicationType applicationType, string subType, string view, string caption)
            : this(applicationType, subType, view, caption, SharedUI.ApplicationMenu.PlainPane)
        {
        }

        protected PlainPane(ApplicationType applicationType, string subType, string view, string caption, ApplicationMenu menu)
            : base(applicationType, subType, view)
        {
            _name = caption;
            Caption = string.IsNullOrEmpty(subType) ? LT.Get(caption) : LT.Get(caption) + "\n" + subType;
            Controller = new ControllerBase(this, menu);
        }

        /// <summary>
        /// The text the pane shows.
        /// </summary>
        public string Caption { get; protected set; }

        #region What the renderer is asked

        public override void ZoomEvent(Keys keyCode)
        {
            Log(keyCode == Keys.Add ? "zoom in" : "zoom out");
        }

        /// <summary>
        /// Logs the pan; nothing is panned, so false. (A pan is asked only of a pane with a canvas.)
        /// </summary>
        public override bool PanEvent(Keys keyCode)
        {
            Log("pan " + keyCode);
            return false;
        }

        public override void PanEventEnd()
        {
            Log("pan end");
        }

        public override void ShowBoat()
        {
            Log("show boat");
        }

        public override void NotifyMOB()
        {
            Log("MOB");
        }

        public override void NotifyEventMark()
        {
            Log("event mark");
        }

        private void Log(string request)
        {
            TraceLogFilter.Default.WriteLine(TraceLevel.Info, "Stand-in: {0} pane: {1}", _name, request);
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Caption, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
