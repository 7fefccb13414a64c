// The view of the family selection: a detect button (cancel while detecting) and the group choices: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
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
		private readonly Label _channel = new Label { Name = "lblChannel", AutoSize = true };
		private readonly ListBox _groups = new ListBox { Name = "lstGroups", Width = 300, Height = 120 };
		public ProgrammingChannel? SelectedProgramingChannel { get; set; }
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
			_groups.DoubleClick += (s, e) => { if (_groups.SelectedItem is HiGroup group) SelectGroup(group, false); };
			GetHost("Detection").Controls.AddRange(new Control[] { _detect, _channel });
			GetHost("Groups").Controls.Add(_groups);
		}
		/// <summary>The detect button (cancel while detecting) and, when there is a choice of channels, the channel it detects on.</summary>
		public void UpdateDetectButton(bool canChooseChannel, Token channelName)
		{
			_channel.Text = canChooseChannel ? channelName.Text : "";
			UpdateDetectButton();
		}
		private void UpdateDetectButton() => _detect.Text = _detecting ? "BTN_CANCEL" : "BTN_DETECT";
		public void GroupDetection_DetectionStarted(object sender, EventArgs e) { _detecting = true; _groups.Items.Clear(); UpdateDetectButton(); }
		public void GroupDetection_DetectionProgress(object sender, EventArgs e) { }
		/// <summary>Lists the groups found; a double click on one starts its fitting module.</summary>
		public void GroupDetection_DetectionCompleted(object sender, EventArgs e)
		{
			_detecting = false;
			UpdateDetectButton();
			_groups.Items.Clear();
			if (sender is IGroupDetection detection && detection.Groups != null) _groups.Items.AddRange(detection.Groups.ToArray());
		}
		public void GroupDetection_DetectionAborted(object sender, EventArgs e) { _detecting = false; UpdateDetectButton(); }
		/// <summary>The two sides found different modules: the user chooses the side whose group is used (none blocks the fitting).</summary>
		public void GroupDetection_ResolveConflict(object sender, EventArgs e)
		{
			var conflict = (ResolveConflictEventArgs)e;
			var answer = MessageBox.Show(string.Format("Left: {0}\nRight: {1}\n\nYes: left, No: right", conflict.LeftDetectedGroup, conflict.RightDetectedGroup), "Family selection", MessageBoxButtons.YesNoCancel);
			conflict.GroupToUse = answer == System.Windows.Forms.DialogResult.Yes ? Side.Left : answer == System.Windows.Forms.DialogResult.No ? Side.Right : Side.None;
		}
		/// <summary>Tells the presenter of a group the user picked.</summary>
		public void SelectGroup(HiGroup hiGroup, bool other) => (other ? HiOtherSelectionChanged : HiGroupSelectionChanged)?.Invoke(this, new GroupSelectionEventArgs(hiGroup));
		public void ShowInfo(bool visible) => InfoSelectionChanged?.Invoke(this, new VisibleEventArgs(visible));
		public void SetUseEasyFit(bool selected) => UseEasyFitChanged?.Invoke(this, new SelectedEventArgs(selected));
		public void Start(FittingModule fittingModule) => StartFittingModule?.Invoke(this, new StartFittingModuleEventArgs(fittingModule, false));
	}
}
