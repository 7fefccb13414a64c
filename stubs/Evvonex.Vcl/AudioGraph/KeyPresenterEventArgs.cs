// Stand-in for Evvonex.AudioGraph.Common.KeyPresenterEventArgs of the audio-graph library (a plain drawing of curves): a key pressed in a graph view.
using System;
using Evvonex.Vcl.Common;

namespace Evvonex.AudioGraph.Common
{
	public class KeyPresenterEventArgs : EventArgs
	{
		public KeyPresenterEventArgs(BfKeys keyData, BfModifierKeys modifiers) { KeyData = keyData; Modifiers = modifiers; }
		public BfKeys KeyData { get; }
		public BfModifierKeys Modifiers { get; }
	}
}
