// Stand-in for Evvonex.Vcl.Common.ToggleCommand of the GUI framework (Evvonex.Vcl): a command with an on/off state; setting Checked executes it.
using System;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class ToggleCommand : SimpleCommand
	{
		private bool _checked;

		public bool Checked
		{
			get { return _checked; }
			set { if (_checked == value) return; _checked = value; RaiseChanged(); Execute(); }
		}

		/// <summary>Sets the state without executing.</summary>
		public bool CheckedInitial { set { _checked = value; RaiseChanged(); } }

		public void RegisterHandler(Action<ToggleAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> AddHandler(handler, a => handler((ToggleAction)a), precondition, undoToken);

		public void UnregisterHandler(Action<ToggleAction> handler) => RemoveHandler(handler);

		internal override BaseAction CreateAction() => new ToggleAction(this);

		/// <summary>Sets the state and executes.</summary>
		public bool Execute(bool isChecked)
		{
			_checked = isChecked;
			RaiseChanged();
			return Execute();
		}

		/// <summary>Sets the state and executes; an exception of a handler is logged, not thrown.</summary>
		public bool ExecuteSafely(bool isChecked)
		{
			try
			{
				return Execute(isChecked);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "ToggleCommand {0} failed", CommandId);
				return false;
			}
		}
	}
}
