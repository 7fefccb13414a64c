/*
 * Client data node with lazily created audiometry, lifestyle and REM children. It passes the
 * data's language-property event straight through.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client: the client's personal data, audiometry, lifestyle and REM data.</summary>
   public class ClientNode : DataNode<IClientData>
   {
      private AudiometryNode _audiometry;
      private LifestyleNode _lifestyle;
      private RemDataNode _remData;

      internal ClientNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateClientData(session)) { }

      public IAudiometry Audiometry => Child(ref _audiometry, () => new AudiometryNode(Session));
      public LifestyleNode Lifestyle => Child(ref _lifestyle, () => new LifestyleNode(Session));
      public RemDataNode RemData => Child(ref _remData, () => new RemDataNode(Session));

      /// <summary>
      /// Handlers attach to the data object itself; the node adds no forwarding of its own.
      /// </summary>
      public event EventHandler LanguagePropertiesChanged { add { Data.LanguagePropertiesChanged += value; } remove { Data.LanguagePropertiesChanged -= value; } }
   }
}
