// Stand-in for the business layer's flow controller library (Evvonex.Flowcontroller): wizard-like
// flows with states, decisions, choices and information items.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Flowcontroller
{
   public interface IFlowController : IDisposable
   {
      bool IsDisposed { get; }
      string GetState(); bool CanExecute(string actionId); bool Execute(string actionId); StringCollection GetActionIdList(); bool HasAction(string actionId);
      bool HasStateInformation(); IFlowInformation GetStateInformation();
      bool HasStateSideInformation(Side side); IFlowSideInformation GetStateSideInformation(Side side);
      event EventHandler StateChanged; event EventHandler ControlChanged; event EventHandler Canceled; event EventHandler Finished; event EventHandler Retried;
   }
}
