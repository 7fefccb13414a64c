// Stand-in for Evvonex.Gui.Presenters.BaseStatePresenter of the GUI framework: a state of a state machine, shown in the main view (or as a dialog when a command shows it); it commits its changes before another state is activated.
using System;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseStatePresenter : Presenter
	{
		/// <summary>The id of the state in its state machine; empty for a state shown on its own.</summary>
		public string StateId { get; protected internal set; }

		/// <summary>True: all the state's pages share one undo stack (a state may give each page its own).</summary>
		public virtual bool AllChildrenUseSameUndoStack => true;
		public virtual bool HasUncommittedChanges => false;
		public virtual bool CommitChanges() => true;
		public virtual Token? DialogResult { get; set; }

		/// <summary>Raised for the buttons of the state's dialog; "DialogClosing" when the user closes the window.</summary>
		protected virtual void OnButtonClicked(ButtonClickedEventArgs e) { }

		protected virtual void TriggerClicked(ITrigger trigger)
		{
			if (trigger == null) return;
			DialogResult = trigger.Token;
			Close();
		}

		internal override bool MayCloseDialog()
		{
			var e = new ButtonClickedEventArgs("DialogClosing");
			OnButtonClicked(e);
			return !e.Cancel;
		}
	}
}
