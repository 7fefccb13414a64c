// Stand-in for Belmerex.BaseTypes.Sideable, part of Belmerex.BaseTypes (the sides of a fitting and values held per side).
using System.Collections.Generic;

namespace Belmerex.BaseTypes
{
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
