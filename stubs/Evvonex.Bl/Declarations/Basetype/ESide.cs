// Stand-in for the business layer's base type libraries (Evvonex.Basetype, Evvonex.Audiology,
// Evvonex.Service.Componentmanager, Evvonex.Bl.Base): the types the facade (part 001) names.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Basetype
{
   public enum ESide { ESideLeft, ESideRight, Left = ESideLeft, Right = ESideRight }
}
