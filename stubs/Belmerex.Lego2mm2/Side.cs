// Stand-in for Belmerex.BaseTypes.Side, part of Belmerex.BaseTypes (the sides of a fitting and values held per side).
using System.Collections.Generic;

namespace Belmerex.BaseTypes
{
    public class Side : BaseSide
    {
        Side(string name) : base(name) { }
        public static readonly Side Both = new Side("Both");
    }
}
