// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): the public session,
// its state, the end-session control and flow, product info and the transaction manager (undo / redo).
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Sessionmanager
{
   public enum ESessionState { ESessionState_NoSession = 1, ESessionState_SessionEmpty, ESessionState_SessionLoaded }
   public interface IPublicSessionManager : IComponent
   {
      IPublicSession CreateSession(); void DestroySession(IPublicSession session); void FreezeSession(IPublicSession session); bool NextSessionHasContent();
   }
   public interface IPublicSession : IDisposable
   {
      ESessionState GetState(); event EventHandler StateChanged;
      bool CanStartFitting(); bool StartFitting(); bool CanReInitializeFitting(); bool ReInitializeFitting(); event EventHandler CanStartFittingChanged;
      IEndSessionControl GetEndSessionControl(); int GetMaxCommentSize(); DateTime GetOfficeSessionDate(); string GetOfficeUserId();
      ITransactionManager GetTransactionManager(); bool MustStartDetection();
   }
   public interface IEndSessionControl : IDisposable
   {
      bool CanSaveToHI(); bool GetSaveToHI(); void SetSaveToHI(bool value); bool GetSaveToNoah(); void SetSaveToNoah(bool value);
      string GetComment(); void SetComment(string value); bool CanStartSaveFlow(); IEndSessionFlow StartSaveFlow(); IEndSessionFlow StartRestoreFlow();
      event EventHandler Changed;
   }
   public interface IEndSessionFlow : Evvonex.Flowcontroller.IFlowService
   {
      bool NeedsWizard(); int GetMaxPasswordLength(); bool HasPasswordExpirationDate(); DateTime GetPasswordExpirationDate(); bool SetPassword(string password1, string password2);
   }
   public interface IProductInfo : IDisposable
   {
      string GetMarketingFamily(); string GetMarketingName(); string GetSerialNumber(); bool IsFlexInstrument();
   }
   public interface ITransactionManager : IDisposable
   {
      void StartTransaction(string actionId); void EndTransaction(); void TakeIntermediateSnapshot();
      bool CanUndo(); bool CanRedo(); void Undo(int count); void Redo(int count); void Reset();
      StringCollection GetUndoList(); StringCollection GetRedoList(); string GetActiveUndoGroupId(); void SetActiveUndoGroupId(string id);
      event EventHandler Changed;
   }
}

namespace Evvonex.Bl.Sessionmanager
{
   /// <summary>
   /// What a session needs of the instruments: the instrument half of the business layer registers
   /// it as the component "SessionInstruments". Without it no instrument is connected.
   /// </summary>
   public interface ISessionInstrumentsComponent : IComponent
   {
      Evvonex.Common.Sides GetConnectedSides(); string GetSelection(Evvonex.Common.Side side);
      bool CanStartFitting(); bool StartFitting(); bool WriteToInstruments(); bool RestoreInstruments();
      int GetMaxPasswordLength(); bool HasPasswordExpirationDate(); DateTime GetPasswordExpirationDate(); bool SetPassword(string password);
   }
}
