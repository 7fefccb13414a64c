/*
 * Holds session-wide state and actions: the session state and sides, starting the fitting, whether
 * to save to the instruments and elsewhere, a comment capped at a maximum size, flows for save,
 * restore and end of session, password settings, dates, and the calls that freeze, discard and
 * destroy the business-layer session.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The facade of SessionData.</summary>
   public interface ISessionData : IBaseData
   {
      SessionState SessionState { get; }
      Evvonex.Common.Sides AvailableSides { get; }
      Evvonex.Common.Sides ConnectedSides { get; }
      Evvonex.Common.Sides WritableSides { get; }
      Evvonex.Common.Side PreferredSide { get; }
      bool CanStartFitting { get; }
      /// <summary>
      /// CanStartFitting has its own change event, so presenters can refresh the start control,
      /// whose text comes from StartFittingButtonText.
      /// </summary>
      bool StartFitting();
      Token? StartFittingButtonText { get; }
      event EventHandler CanStartFittingChanged;
      event EventHandler SessionStateChanged;
      bool CanSaveToHIs { get; }
      bool ShallSaveToHIs { get; set; }
      bool ShallSaveToNoah { get; set; }
      int CommentMaxSize { get; }
      string Comment { get; set; }
      bool CanStartSaveFlow { get; }
      /// <summary>
      /// Both StartSaveFlow and StartRestoreFlow return an IFlowController, but only the save flow
      /// has a CanStart flag.
      /// </summary>
      IFlowController StartSaveFlow();
      IFlowController StartRestoreFlow();
      IFlowController EndSessionFlowController { get; }
      string EndSessionStatusInformation { get; }
      int PasswordMaxLength { get; }
      bool HasPasswordExpirationDate { get; }
      string PasswordExpirationDate { get; }
      /// <summary>
      /// Takes two password strings. PasswordMaxLength and the expiration members describe the
      /// limits.
      /// </summary>
      void SetPassword(string password1, string password2);
      string TodaysDate { get; }
      string SessionDate { get; }
      string NoahUser { get; }
      bool MustStartDetection { get; }
      void TranslateBLStrings();
      bool MustRecreate { get; }
      bool IsFlexFamily { get; }
      /// <summary>
      /// These calls act on the business-layer session, and ISession repeats the freeze and
      /// unfreeze pair.
      /// </summary>
      void FreezeBlSession();
      void UnfreezeBlSession();
      void DiscardInstruments();
      void DestroyBlSession();
      void ThrowIfDisposed();
      IDisposable GetUpdater();
   }
}
