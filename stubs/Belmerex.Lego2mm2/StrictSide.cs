// Stand-in for Belmerex.BaseTypes.StrictSide, part of Belmerex.BaseTypes (the sides of a fitting and values held per side).
using System.Collections.Generic;

namespace Belmerex.BaseTypes
{
    public class StrictSide : BaseSide
    {
        StrictSide(string name) : base(name) { }
        public static readonly StrictSide Left = new StrictSide("Left");
        public static readonly StrictSide Right = new StrictSide("Right");
        public static readonly StrictSide[] Sides = { Left, Right };
    }
}
