// Stand-in for Evvonex.Common.Sides of the product family's common library: a set of sides
// (none, left, right, both), made from a Side, combined with | and &, and enumerated side by side.
using System.Collections;
using System.Collections.Generic;

namespace Evvonex.Common
{
	public struct Sides : IEnumerable<Side>
	{
		private readonly int _bits;

		public Sides(Side side) { _bits = (int)side & 3; }
		private Sides(int bits) { _bits = bits & 3; }

		public static Sides None => default(Sides);
		public static Sides Left => new Sides(Side.Left);
		public static Sides Right => new Sides(Side.Right);
		public static Sides Both => new Sides(Side.Both);

		public bool HasLeft => (_bits & 1) != 0;
		public bool HasRight => (_bits & 2) != 0;
		public bool HasBoth => _bits == 3;
		public bool HasNone => _bits == 0;
		public bool IsEmpty => _bits == 0;

		/// <summary>True when every side of <paramref name="sides"/> is in this set.</summary>
		public bool Contains(Sides sides) => (_bits & sides._bits) == sides._bits;

		/// <summary>The set as one Side value: None, Left, Right or Both.</summary>
		public Side ToSide() => (Side)_bits;

		/// <summary>Left when the set has it, else Right when it has that, else None.</summary>
		public Side GetEither() => HasLeft ? Side.Left : HasRight ? Side.Right : Side.None;

		/// <summary>The other side of a single side; Both and None stay as they are.</summary>
		public static Side Other(Side side) => side == Side.Left ? Side.Right : side == Side.Right ? Side.Left : side;

		public static implicit operator Sides(Side side) => new Sides(side);
		public static explicit operator Side(Sides sides) => sides.ToSide();
		public static Sides operator |(Sides a, Sides b) => new Sides(a._bits | b._bits);
		public static Sides operator &(Sides a, Sides b) => new Sides(a._bits & b._bits);
		public static bool operator ==(Sides a, Sides b) => a._bits == b._bits;
		public static bool operator !=(Sides a, Sides b) => a._bits != b._bits;

		public override bool Equals(object obj) => obj is Sides other && other._bits == _bits;
		public override int GetHashCode() => _bits;
		public override string ToString() => ToSide().ToString();

		public IEnumerator<Side> GetEnumerator()
		{
			if (HasLeft) yield return Side.Left;
			if (HasRight) yield return Side.Right;
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
