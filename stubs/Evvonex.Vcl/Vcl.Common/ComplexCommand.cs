// Stand-in for Evvonex.Vcl.Common.ComplexCommand of the GUI framework (Evvonex.Vcl): a command that carries options (a file name, a presenter, help options ...) to its handlers.
using System;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class ComplexCommand : SimpleCommand
	{
		public object CommandOptions { get; set; }

		public void RegisterHandler(Action<ComplexAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> AddHandler(handler, a => handler((ComplexAction)a), precondition, undoToken);

		public void UnregisterHandler(Action<ComplexAction> handler) => RemoveHandler(handler);

		internal override BaseAction CreateAction() => new ComplexAction(this);
	}
}
