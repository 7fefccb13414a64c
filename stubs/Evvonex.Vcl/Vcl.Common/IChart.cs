// Stand-in for Evvonex.Vcl.Common.IChart of the GUI framework: a bar or line chart of named values.
using System;
using System.Collections.Generic;
using Evvonex.Common;

namespace Evvonex.Vcl.Common
{
	public interface IChart : IControl
	{
		ChartType Type { get; set; }
		IDictionary<string, double> Points { get; }
		string TitleText { get; set; }
		string YAxisFormatString { get; set; }
		string ToolTipFormatString { get; set; }
		double YRangeMinimum { get; set; }
		double YRangeMaximum { get; set; }
		double YTickmarkInterval { get; set; }
		IList<string> YLabels { get; set; }
		/// <summary>Asks for the tool tip of the point with this index.</summary>
		event EventHandler<EventArgsWithResult<string, int>> GetToolTipText;
	}
}
