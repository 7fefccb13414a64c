// Stand-in for the business layer's base type libraries (Evvonex.Basetype, Evvonex.Audiology,
// Evvonex.Service.Componentmanager, Evvonex.Bl.Base): the types the facade (part 001) names.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Basetype
{
   /// <summary>The values are Side's: the facade casts a Side to an ESide.</summary>
   public enum ESide { ESideLeft = 1, ESideRight = 2, Left = ESideLeft, Right = ESideRight }
}
