// Stand-in for Evvonex.Vcl.Common.PickCommand of the GUI framework (Evvonex.Vcl): a command run with one of its choices.
using System;
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class PickCommand : SimpleCommand
	{
		private IList<Choice> _choices = new List<Choice>();

		public class Choice
		{
			public string Id { get; set; }
			public Token? Caption { get; set; }
		}

		public IList<Choice> Choices { get { return _choices; } set { _choices = value ?? new List<Choice>(); RaiseChanged(); } }

		public void RegisterHandler(Action<PickAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> AddHandler(handler, a => handler((PickAction)a), precondition, undoToken);

		public void UnregisterHandler(Action<PickAction> handler) => RemoveHandler(handler);

		internal override BaseAction CreateAction() => new PickAction(this, null);

		public bool Execute(string choiceId) => ExecuteAction(new PickAction(this, choiceId));
	}
}
