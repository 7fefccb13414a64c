// Stand-in for Belmerex.BaseTypes.BaseSide, part of Belmerex.BaseTypes (the sides of a fitting and values held per side).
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
}
