// Stand-in for Evvonex.Vcl.Common.ActionManagerEventArgs of the GUI framework (Evvonex.Vcl): the action an action-manager event is about.
using System;

namespace Evvonex.Vcl.Common
{
	public class ActionManagerEventArgs : EventArgs
	{
		public ActionManagerEventArgs(BaseAction action) { Action = action; }
		public BaseAction Action { get; }
	}
}
