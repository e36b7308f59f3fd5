using System;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.Enumerations;
using Torrimex.Navsuite.Common.UI;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.SharedUI;
using Torrimex.Navsuite.UICanvas;

namespace Torrimex.Navsuite.Applications.Common
{
    public class PaneBaseControl : Control, IDialogManager
    {
        public static bool AnyDialogOpen { get; set; }
        public static void SetControlButton(MultiButton controlButton)
        {
            throw new NotImplementedException();
        }
        public int PanePosition { get; set; }
        public bool PaneIsMaximized { get; set; }
        public void PaneHasResized()
        {
            throw new NotImplementedException();
        }
        public Point DialogLocation { get; set; }
        public ControllerBase Controller { get; set; }
        public IAppContentControl ContentControl { get; set; }
        public bool HookedUpToEvents { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string PaneSubType { get; set; }
        public string PaneSubSubType { get; set; }
        public SoftKeyMenu ApplicationMenu { get; set; }
        public Theme CurrentTheme { get; set; }
        public bool HasOpenDialogs { get; set; }
        public bool HasControlShape { get; set; }
        public bool ControlClicked { get; set; }
        public bool DVDAutoPlay { get; set; }
        public PaneDialog TopDialog { get; set; }
        public void ToggleMenuMode()
        {
            throw new NotImplementedException();
        }
        public bool IsFullScreen()
        {
            throw new NotImplementedException();
        }
        public void ReturnFromFullScreen()
        {
            throw new NotImplementedException();
        }
        public Canvas GetCanvas()
        {
            throw new NotImplementedException();
        }
        public FocusManager GetFocusManager()
        {
            throw new NotImplementedException();
        }
        public void ShowReport(string text, string title)
        {
            throw new NotImplementedException();
        }
        public void ShowTestValuesInputform()
        {
            throw new NotImplementedException();
        }
        public void PanEventEnd()
        {
            throw new NotImplementedException();
        }
        public bool PanEvent(Keys keyCode)
        {
            throw new NotImplementedException();
        }
        public void ZoomEvent(Keys keyCode)
        {
            throw new NotImplementedException();
        }
        public bool AppKey(Keys keyCode)
        {
            throw new NotImplementedException();
        }
        public void FocusTransfer(Keys keyCode)
        {
            throw new NotImplementedException();
        }
        public void CloseDialog()
        {
            throw new NotImplementedException();
        }
        public void CloseAllDialogs()
        {
            throw new NotImplementedException();
        }
        public void SetMute(bool mute)
        {
            throw new NotImplementedException();
        }
        public void ActivatePane()
        {
            throw new NotImplementedException();
        }
        public void DeactivatePane()
        {
            throw new NotImplementedException();
        }
        public void HandleTickKey()
        {
            throw new NotImplementedException();
        }
        public void HandleCrossKey()
        {
            throw new NotImplementedException();
        }
        public void ShowBoat()
        {
            throw new NotImplementedException();
        }
        public void NotifyMOB()
        {
            throw new NotImplementedException();
        }
        public void NotifyEventMark()
        {
            throw new NotImplementedException();
        }
        public void NotifyDisplay()
        {
            throw new NotImplementedException();
        }
        public void NotifyAlarms()
        {
            throw new NotImplementedException();
        }
        public void HandleWindowsMessage(ref Message message)
        {
            throw new NotImplementedException();
        }
        public void PausePlaybackIfPlaying()
        {
            throw new NotImplementedException();
        }
        public void ResumePlaybackIfPaused()
        {
            throw new NotImplementedException();
        }
        public void DisplayOrPageButton()
        {
            throw new NotImplementedException();
        }
        public void SetMenuPanel(string panelName)
        {
            throw new NotImplementedException();
        }
        public bool IsValid()
        {
            throw new NotImplementedException();
        }
        public void AppUIModeChanged(UIMode mode)
        {
            throw new NotImplementedException();
        }
        public void SetOP30Mapping(UIMode mode)
        {
            throw new NotImplementedException();
        }
        public void SetMenuModeIndicator(UIMode mode)
        {
            throw new NotImplementedException();
        }
        public void Cleanup()
        {
            throw new NotImplementedException();
        }
    }
}
