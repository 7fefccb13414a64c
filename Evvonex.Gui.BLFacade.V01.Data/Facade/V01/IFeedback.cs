using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Slots[id].Feedback: the feedback manager's data of a slot, and per side its graph.</summary>
   public interface IFeedback
   {
      IFeedbackData Data { get; }
      GraphSideNode this[Side side] { get; }
      event EventHandler NodeChanged;
   }
}
