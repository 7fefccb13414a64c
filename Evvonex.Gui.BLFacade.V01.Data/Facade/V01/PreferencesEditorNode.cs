/*
 * Wraps the preferences data as PreferencesNode does, but passes true instead of false to the
 * factory call.
 */
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class PreferencesEditorNode : DataNode<IPreferencesEditorDataInternal>, IPreferencesEditor
   {
      internal PreferencesEditorNode(SessionNode session) : base(session, () => SessionNode.Factory.CreatePreferencesData(session, true)) { }
   }
}
