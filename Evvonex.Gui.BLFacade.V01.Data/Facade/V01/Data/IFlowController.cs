/*
 * Drives a stepwise flow. Presenters read Has and Can flags, call Cancel, Apply, step or Retry,
 * and read the state id and the state and per-side information. The four events tell presenters
 * when to refresh, and the public Raise methods let other code fire them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of FlowController, as the presenters read it.</summary>
   public interface IFlowController : IActionManager, IDisposable
   {
      /// <summary>
      /// These redeclare the IActionManager members with the same signatures and hide them, so one
      /// public implementation serves both interfaces.
      /// </summary>
      void Dispose();
      bool ActionExists(string action);
      bool ActionAvailable(string action);
      bool ActionExecute(string action);
      List<ISingleGroupBand> ActionList { get; }
      bool IsDisposed { get; }
      /// <summary>
      /// Has flags tell whether a command exists, and Can flags whether it may run now; each pairs
      /// with its method below.
      /// </summary>
      bool HasCancel { get; }
      bool HasApply { get; }
      bool HasGoToNextState { get; }
      bool HasGoToPreviousState { get; }
      bool HasRetry { get; }
      bool CanCancel { get; }
      bool CanApply { get; }
      bool CanGoToNextState { get; }
      bool CanGoToPreviousState { get; }
      bool CanRetry { get; }
      bool Cancel();
      bool Apply();
      bool GoToNextState();
      bool GoToPreviousState();
      bool Retry();
      string StateId { get; }
      bool HasStateInformation { get; }
      /// <summary>
      /// HasStateInformation and HasStateSideInformation can be checked before asking for the
      /// disposable information objects.
      /// </summary>
      bool HasStateSideInformation(Side side);
      IFlowInformation GetDisposableStateInformation();
      IFlowSideInformation GetDisposableStateSideInformation(Side side);
      event EventHandler StateChanged;
      event EventHandler ControlChanged;
      event EventHandler Canceled;
      event EventHandler Finished;
      void RaiseStateChanged();
      void RaiseControlChanged();
      void RaiseCanceled();
      void RaiseFinished();
   }
}
