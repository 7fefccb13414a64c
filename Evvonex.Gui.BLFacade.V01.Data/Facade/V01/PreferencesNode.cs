/*
 * Holds the preferences data made with false as the factory flag. It adds, on first request, one
 * editor node whose data is made with true.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Preferences: the preferences as read, and their editor.</summary>
   public class PreferencesNode : DataNode<IPreferencesEditorDataInternal>
   {
      private PreferencesEditorNode _editor;

      internal PreferencesNode(SessionNode session) : base(session, () => SessionNode.Factory.CreatePreferencesData(session, false)) { }

      /// <summary>
      /// Made once through Child and then reused.
      /// </summary>
      public PreferencesEditorNode Editor => Child(ref _editor, () => new PreferencesEditorNode(Session));
   }
}
