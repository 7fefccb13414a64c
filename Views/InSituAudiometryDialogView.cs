// The view of the in-situ audiometry: keys and the space bar (the stimulus) are reported.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class InSituAudiometryDialogView : GenericView, IInSituAudiometryDialogView
	{
		/// <summary>
		/// Fills the side and curve selections with their items and makes both OK and Cancel close
		/// the form.
		/// </summary>
		public InSituAudiometryDialogView(Presenter presenter) : base(presenter) { AddItems("sel1SideSelection", "btnLeftSide", "btnRightSide"); AddItems("sel1CurveSelection", "HTL", "UCL"); foreach (string id in new[] { "btnOK", "btnCancel" }) ((Control)FindControl(id)).Click += (s, e) => FindForm().Close(); }
		public Side ActiveSide { get; set; }
		public event EventHandler<KeyPresenterEventArgs> KeyPressed;
		public event EventHandler SpaceBarPressed;
		public event EventHandler SpaceBarReleased;
		public bool TonePlaying { get; private set; }
		public void Configure(params object[] arguments) { }
		public void InitializeCurveSelection(string curve) { }
		/// <summary>
		/// KeyPreview lets the form see keys before the focused child control does.
		/// </summary>
		public void SetupViewContainer() { if (FindForm() != null) FindForm().KeyPreview = true; }
		/// <summary>
		/// Raises the same event as releasing the space bar, so the presenter can end the stimulus
		/// without a key-up.
		/// </summary>
		public void ReleaseStimulusButton() => SpaceBarReleased?.Invoke(this, EventArgs.Empty);
		public void IndicateTonePlaying(Side side, bool isPlaying) { ActiveSide = side; TonePlaying = isPlaying; }
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The modifiers are masked off, so Ctrl+Space also counts as the space bar.
			Keys key = keyData & Keys.KeyCode;
			// Returning true consumes the space bar, so it reaches neither a focused button nor
			// KeyPressed.
			if (key == Keys.Space) { SpaceBarPressed?.Invoke(this, EventArgs.Empty); return true; }
			// Only Control is passed on as a modifier, so Shift and Alt are dropped. Other keys
			// then go on to the base handling.
			KeyPressed?.Invoke(this, new KeyPresenterEventArgs((BfKeys)key, (keyData & Keys.Control) != 0 ? BfModifierKeys.Control : BfModifierKeys.None));
			return base.ProcessCmdKey(ref msg, keyData);
		}
		/// <summary>
		/// The release is raised on key-up, pairing with the press raised in ProcessCmdKey.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); if (e.KeyCode == Keys.Space) SpaceBarReleased?.Invoke(this, EventArgs.Empty); }
	}
}
