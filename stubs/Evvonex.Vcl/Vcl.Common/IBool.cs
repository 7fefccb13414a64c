// Stand-in for Evvonex.Vcl.Common.IBool of the GUI framework (Evvonex.Vcl): a check box.
using System;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public interface IBool : IControl
	{
		string Id { get; }
		Token? Token { get; set; }
		bool Selected { get; set; }
		/// <summary>Sets the state without raising SelectionChanged.</summary>
		bool SelectedInitial { set; }
		event EventHandler SelectionChanged;
	}
}
