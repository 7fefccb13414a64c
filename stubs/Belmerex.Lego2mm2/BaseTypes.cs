// Stand-in for Belmerex.BaseTypes: the sides of a fitting (left, right, both) and a pair of values held per side.
using System.Collections.Generic;

namespace Belmerex.BaseTypes
{
    public class BaseSide
    {
        readonly string _name;
        protected BaseSide(string name) { _name = name; }
        public static readonly BaseSide NONE = new BaseSide("NONE");
        public override string ToString() => _name;
    }

    public class StrictSide : BaseSide
    {
        StrictSide(string name) : base(name) { }
        public static readonly StrictSide Left = new StrictSide("Left");
        public static readonly StrictSide Right = new StrictSide("Right");
        public static readonly StrictSide[] Sides = { Left, Right };
    }

    public class Side : BaseSide
    {
        Side(string name) : base(name) { }
        public static readonly Side Both = new Side("Both");
    }

    /// <summary>A value for each side; a side holds a value once one was set.</summary>
    public class Sideable<T>
    {
        readonly Dictionary<StrictSide, T> _values = new Dictionary<StrictSide, T>();
        public T this[StrictSide side]
        {
            get { _values.TryGetValue(side, out T value); return value; }
            set => _values[side] = value;
        }
        public T Left { get => this[StrictSide.Left]; set => this[StrictSide.Left] = value; }
        public T Right { get => this[StrictSide.Right]; set => this[StrictSide.Right] = value; }
        public bool HasLeft => HasSide(StrictSide.Left);
        public bool HasRight => HasSide(StrictSide.Right);
        public bool HasSide(StrictSide side) => _values.ContainsKey(side);
    }
}
