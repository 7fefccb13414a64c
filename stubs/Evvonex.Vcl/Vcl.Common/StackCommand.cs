// Stand-in for Evvonex.Vcl.Common.StackCommand of the GUI framework (Evvonex.Vcl): a command over a stack of entries (undo, redo); executing it takes the top entries.
using System;
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class StackCommand : SimpleCommand
	{
		public IList<Token> StackedCommands { get; } = new List<Token>();

		/// <summary>Only while there is an entry to take.</summary>
		public override bool Enabled { get { return base.Enabled && StackedCommands.Count > 0; } set { base.Enabled = value; } }

		/// <summary>How many of the top entries the running action takes.</summary>
		public int SelectedItemCount { get; private set; } = 1;

		public void RegisterHandler(Action<StackAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> AddHandler(handler, a => handler((StackAction)a), precondition, undoToken);

		public void UnregisterHandler(Action<StackAction> handler) => RemoveHandler(handler);

		internal override BaseAction CreateAction() => new StackAction(this);

		public bool Execute(int count)
		{
			SelectedItemCount = count;
			return Execute();
		}
	}
}
