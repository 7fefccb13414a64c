// Stand-in for Evvonex.Vcl.Common.SimpleCommand of the GUI framework (Evvonex.Vcl): a command without options.
using System;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class SimpleCommand : BaseCommand
	{
		public void RegisterHandler(Action<SimpleAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> AddHandler(handler, a => handler((SimpleAction)a), precondition, undoToken);

		public void UnregisterHandler(Action<SimpleAction> handler) => RemoveHandler(handler);

		internal override BaseAction CreateAction() => new SimpleAction(this);

		public virtual bool Execute() => ExecuteAction(CreateAction());
	}
}
