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

		/// <summary>The matrix with each value converted; enum values convert by name when the name exists, else by number.</summary>
		public Matrix<TOther> ConvertTo<TOther>()
		{
			var result = new Matrix<TOther>(RowCount, ColCount);
			for (int r = 0; r < RowCount; r++)
				for (int c = 0; c < ColCount; c++)
					result[r, c] = ConvertValue<TOther>(_cells[r, c]);
			return result;
		}

		private static TOther ConvertValue<TOther>(T value)
		{
			if (!typeof(TOther).IsEnum) return (TOther)System.Convert.ChangeType(value, typeof(TOther));
			string name = value.ToString();
			if (System.Enum.IsDefined(typeof(TOther), name)) return (TOther)System.Enum.Parse(typeof(TOther), name);
			return (TOther)System.Enum.ToObject(typeof(TOther), System.Convert.ToInt64(value));
		}

		public Matrix<T> Clone()
		{
			var clone = new Matrix<T>(0, 0);
			clone._cells = (T[,])_cells.Clone();
			return clone;
		}
	}
}
