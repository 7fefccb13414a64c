// The view of a grid of REM values: one cell per frequency (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using Evvonex.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface IRemGridView
	{
		/// <summary>Sets up one cell per frequency; cells take at most maxChars of validChars.</summary>
		void Configure(IList<double> frequencies, bool readOnly, int maxChars, string validChars);
		/// <summary>Shows the values (null: empty cell) and marks the cells that must be filled.</summary>
		void Update(IList<double?> values, IList<bool> required);
		/// <summary>A cell was edited: its index and its whole-dB value, or null when it was emptied.</summary>
		event EventHandler<EventArgs<KeyValuePair<int, int?>>> CellChanged;
	}
}
