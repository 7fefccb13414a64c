using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Preferences: the preferences as read, and their editor.</summary>
   public class PreferencesNode : DataNode<IPreferencesEditorDataInternal>
   {
      private DataNode<IPreferencesEditorDataInternal> _editor;

      internal PreferencesNode(SessionNode session) : base(session, () => SessionNode.Factory.CreatePreferencesData(session, false)) { }

      public DataNode<IPreferencesEditorDataInternal> Editor => Child(ref _editor, () => new DataNode<IPreferencesEditorDataInternal>(Session, () => SessionNode.Factory.CreatePreferencesData(Session, true)));
   }
}
