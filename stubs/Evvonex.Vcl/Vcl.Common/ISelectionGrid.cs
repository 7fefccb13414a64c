// Stand-in for Evvonex.Vcl.Common.ISelectionGrid of the GUI framework: a list of data rows; a double click performs the row's action.
using System;

namespace Evvonex.Vcl.Common
{
	public interface ISelectionGrid : IControl
	{
		object DataSource { get; set; }
		string DataMember { get; set; }
		/// <summary>The data row of the selected line (a DataRow), or null.</summary>
		object SelectedRow { get; set; }
		event EventHandler SelectedRowChanged;
		event EventHandler PerformAction;
	}
}
