// Stand-in for Evvonex.Common.Matrix<T> of the product family's common library: a rectangular
// table of values (rows by columns).
namespace Evvonex.Common
{
	public class Matrix<T>
	{
		private T[,] _cells;

		public Matrix(int rowCount, int colCount) { _cells = new T[rowCount, colCount]; }

		public int RowCount => _cells.GetLength(0);
		public int ColCount => _cells.GetLength(1);
		public int Count => _cells.Length;
		public bool IsEmpty => _cells.Length == 0;

		public T this[int row, int col]
		{
			get { return _cells[row, col]; }
			set { _cells[row, col] = value; }
		}

		/// <summary>Removes all cells: the matrix is empty afterwards.</summary>
		public void Clear() { _cells = new T[0, 0]; }

		public Matrix<T> Clone()
		{
			var clone = new Matrix<T>(0, 0);
			clone._cells = (T[,])_cells.Clone();
			return clone;
		}
	}
}
