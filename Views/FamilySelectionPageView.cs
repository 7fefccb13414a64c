// The view of the family selection: a detect button (cancel while detecting) and the group choices: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class FamilySelectionPageView : GenericView, IFamilySelectionPageView
	{
		public FamilySelectionPageView(Presenter presenter) : base(presenter) { }
		private readonly Button _detect = new Button { Name = "btnDetect", Text = "BTN_DETECT", AutoSize = true };
		public ProgrammingChannel SelectedProgramingChannel { get; set; }
		public event EventHandler DetectClicked;
		public event EventHandler CancelDetection;
		public event EventHandler<GroupSelectionEventArgs> HiGroupSelectionChanged;
		public event EventHandler<GroupSelectionEventArgs> HiOtherSelectionChanged;
		public event EventHandler<VisibleEventArgs> InfoSelectionChanged;
		public event EventHandler<SelectedEventArgs> UseEasyFitChanged;
		public event EventHandler<StartFittingModuleEventArgs> StartFittingModule;
		private bool _detecting;
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (_detect.Parent != null) return;
			_detect.Click += (s, e) => { if (_detecting) CancelDetection?.Invoke(this, EventArgs.Empty); else DetectClicked?.Invoke(this, EventArgs.Empty); };
			GetHost("Detection").Controls.Add(_detect);
		}
		public void UpdateDetectButton() => _detect.Text = _detecting ? "BTN_CANCEL" : "BTN_DETECT";
		public void GroupDetection_DetectionStarted(object sender, EventArgs e) { _detecting = true; UpdateDetectButton(); }
		public void GroupDetection_DetectionProgress(object sender, EventArgs e) { }
		public void GroupDetection_DetectionCompleted(object sender, EventArgs e) { _detecting = false; UpdateDetectButton(); }
		public void GroupDetection_DetectionAborted(object sender, EventArgs e) { _detecting = false; UpdateDetectButton(); }
		public void GroupDetection_ResolveConflict(object sender, EventArgs e) { }
		/// <summary>Tells the presenter of a group the user picked.</summary>
		public void SelectGroup(object hiGroup, bool other) => (other ? HiOtherSelectionChanged : HiGroupSelectionChanged)?.Invoke(this, new GroupSelectionEventArgs(hiGroup));
		public void ShowInfo(bool visible) => InfoSelectionChanged?.Invoke(this, new VisibleEventArgs(visible));
		public void SetUseEasyFit(bool selected) => UseEasyFitChanged?.Invoke(this, new SelectedEventArgs(selected));
		public void Start(object fittingModule) => StartFittingModule?.Invoke(this, new StartFittingModuleEventArgs(fittingModule, false));
	}
}
