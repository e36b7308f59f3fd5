using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.Applications.Dialog
{
    /// <summary>
    /// The backlight window: Inc and Dec change the brightness by a step, Cycle steps through
    /// the preset levels, Save keeps the level and Cancel returns to the one it opened with; both
    /// close the window.
    /// </summary>
    public class BacklightForm : Form
    {
        private const int Step = 10;
        private static readonly int[] Presets = { 100, 75, 50, 25 };

        private readonly int _openedWith;
        private readonly ProgressBar _bar;

        public BacklightForm()
        {
            _openedWith = Brightness;
            Name = "BacklightForm";
            Text = LT.Get("Backlight");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 60);
            _bar = new ProgressBar { Bounds = new Rectangle(10, 15, 280, 30), Minimum = 0, Maximum = 100, Value = Brightness };
            Controls.Add(_bar);
        }

        /// <summary>
        /// The backlight level in percent (10 to 100).
        /// </summary>
        public static int Brightness { get; private set; } = 100;

        public void Inc()
        {
            SetBrightness(Brightness + Step);
        }

        public void Dec()
        {
            SetBrightness(Brightness - Step);
        }

        /// <summary>
        /// Goes to the next preset level below the current one, or back to the brightest.
        /// </summary>
        public void Cycle()
        {
            foreach (int preset in Presets)
            {
                if (preset < Brightness)
                {
                    SetBrightness(preset);
                    return;
                }
            }
            SetBrightness(Presets[0]);
        }

        public void Save()
        {
            Close();
        }

        public void Cancel()
        {
            SetBrightness(_openedWith);
            Close();
        }

        private void SetBrightness(int level)
        {
            Brightness = Math.Max(Step, Math.Min(100, level));
            _bar.Value = Brightness;
        }
    }
}
