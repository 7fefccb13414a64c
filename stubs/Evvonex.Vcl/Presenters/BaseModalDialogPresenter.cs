// Stand-in for Evvonex.Gui.Presenters.BaseModalDialogPresenter of the GUI framework: a modal dialog with OK and Cancel buttons; a click on one of its triggers sets the dialog result to the trigger's token and closes it.
using System;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseModalDialogPresenter : Presenter
	{
		public ITrigger btnOK;
		public ITrigger btnCancel;

		/// <summary>The token of the trigger that closed the dialog; null while it is open or when it was closed otherwise.</summary>
		public virtual Token? DialogResult { get; set; }

		public override bool IsModalDialog(IViewContainer viewContainer) => true;

		protected override void DoInitialize()
		{
			base.DoInitialize();
			if (btnOK != null) { btnOK.Token = btnOK.Token ?? new Token("BTN_OK"); btnOK.Click += OnClick; }
			if (btnCancel != null) { btnCancel.Token = btnCancel.Token ?? new Token("BTN_CANCEL"); btnCancel.Click += OnClick; }
		}

		public override void Show()
		{
			DialogResult = null;
			base.Show();
		}

		protected void OnClick(object sender, EventArgs e) => TriggerClicked(sender as ITrigger);

		protected virtual void TriggerClicked(ITrigger trigger)
		{
			if (trigger == null) return;
			DialogResult = trigger.Token;
			Close();
		}
	}
}
