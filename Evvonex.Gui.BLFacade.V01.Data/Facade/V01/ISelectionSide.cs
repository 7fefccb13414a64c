using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>One side of the detection or selection: the acoustics and graph of the instrument found or chosen.</summary>
   public interface ISelectionSide : ISessionSide
   {
      IResponseGraph Graph { get; }
   }
}
