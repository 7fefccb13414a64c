// Stand-in for the business layer's client data editor component (Evvonex.Bl.Clientdataeditor).
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   public class ClientDataEditorComponent : IClientDataEditorComponent
   {
      public IClientDataEditor GetClientDataEditor(IPublicSession session) => new ClientDataEditor((PublicSession)session);

      public void Dispose()
      {
      }
   }
}
