using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Applications.Common;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.ServerStatusTracking
{
    /// <summary>
    /// The window telling the user the state of the master node. It is needed while no master
    /// is available (no status flags set); it is held back while InhibitMasterStatusDialog is
    /// set (the splash screen is up). Closing it raises MasterStatusDialogClosed. The master
    /// status changes on a timer thread, so showing and closing are done on the GUI thread.
    /// </summary>
    public class MasterStatusDialog : Form
    {
        private static MasterStatusDialog _dialog;

        private readonly Label _text;

        private MasterStatusDialog()
        {
            Name = "MasterStatusDialog";
            Text = LT.Get("Master Status");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(360, 120);
            _text = new Label { Bounds = new Rectangle(10, 10, 340, 60), TextAlign = ContentAlignment.MiddleCenter };
            Button ok = new Button { Text = "OK", Bounds = new Rectangle(140, 80, 80, 30) };
            ok.Click += (sender, e) => Close();
            Controls.Add(_text);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public static bool InhibitMasterStatusDialog { get; set; }

        public static event EventHandler MasterStatusDialogClosed;

        /// <summary>
        /// Shows the dialog when no master is available, and closes it once one is; does
        /// nothing while held back or before any status is known.
        /// </summary>
        public static void ShowMasterStatusDialogIfNecessary(MasterStatusChangedEventArgs args, IPaneContentManager paneContentManager)
        {
            if (InhibitMasterStatusDialog || args == null)
            {
                return;
            }
            if (args.MasterStatusFlags == MasterStatusFlags.None)
            {
                ShowMasterStatusDialog(args, paneContentManager);
            }
            else
            {
                SingletonApplicationContext.Invoke(new MethodInvoker(() =>
                {
                    if (_dialog != null)
                    {
                        _dialog.Close();
                    }
                }));
            }
        }

        /// <summary>
        /// Shows the dialog with the status (or updates the one on show).
        /// </summary>
        public static void ShowMasterStatusDialog(MasterStatusChangedEventArgs args, IPaneContentManager paneContentManager)
        {
            SingletonApplicationContext.Invoke(new MethodInvoker(() => Show(args)));
        }

        private static void Show(MasterStatusChangedEventArgs args)
        {
            if (_dialog == null)
            {
                _dialog = new MasterStatusDialog();
                _dialog.FormClosed += Dialog_FormClosed;
            }
            _dialog._text.Text = args == null
                ? LT.Get("No master status yet")
                : LT.Get("Master status") + ": " + (args.MasterStatusFlags == MasterStatusFlags.None ? LT.Get("Master not available") : args.MasterStatusFlags.ToString());
            _dialog.Show();
        }

        private static void Dialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            _dialog.Dispose();
            _dialog = null;
            if (MasterStatusDialogClosed != null)
            {
                MasterStatusDialogClosed(null, EventArgs.Empty);
            }
        }
    }
}
