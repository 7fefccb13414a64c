// Stand-in for Evvonex.Vcl.Common.IText of the GUI framework (Evvonex.Vcl): an editable text.
using System;

namespace Evvonex.Vcl.Common
{
	public interface IText : IControl
	{
		string Text { get; set; }
		int MaxLength { get; set; }
		event EventHandler ValueChanged;
		event EventHandler EnabledChanged;
		event EventHandler Leave;
		bool Focus();
	}
}
