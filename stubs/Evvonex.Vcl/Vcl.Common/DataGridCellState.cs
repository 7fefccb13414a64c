// Stand-in for Evvonex.Vcl.Common.DataGridCellState of the GUI framework: whether a cell of a tuning grid can be changed.
namespace Evvonex.Vcl.Common
{
	public enum DataGridCellState
	{
		Writable,
		Readable,
		NotWritable,
	}
}
