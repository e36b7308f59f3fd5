using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Places forms on the primary screen.
    /// </summary>
    public static class DisplayScreen
    {
        /// <summary>
        /// Puts the form at the top-left corner of the screen.
        /// </summary>
        public static void MoveFormIntoVisibleArea(Form form)
        {
            form.Location = Screen.PrimaryScreen.Bounds.Location;
        }

        /// <summary>
        /// Puts the form just past the right edge of the screen, out of sight but still shown.
        /// A window manager may pull part of it back on screen, so once it is shown the other
        /// shown forms (the splash) are brought in front of it.
        /// </summary>
        public static void MoveFormOutOfVisibleArea(Form form)
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            form.Location = new Point(screen.Right + 1, screen.Top);
            form.Shown += (sender, e) =>
            {
                foreach (Form other in Application.OpenForms)
                {
                    if (other != form && other.Visible)
                    {
                        other.BringToFront();
                    }
                }
            };
        }

        public static void SetFormSizeToScreenSize(Form form)
        {
            form.Size = Screen.PrimaryScreen.Bounds.Size;
        }
    }
}
