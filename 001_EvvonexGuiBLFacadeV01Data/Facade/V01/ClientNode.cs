using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client: the client's personal data, audiometry, lifestyle and REM data.</summary>
   public class ClientNode : DataNode<IClientData>
   {
      private AudiometryNode _audiometry;
      private DataNode<ILifestyleData> _lifestyle;
      private RemDataNode _remData;

      internal ClientNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateClientData(session)) { }

      public AudiometryNode Audiometry => Child(ref _audiometry, () => new AudiometryNode(Session));
      public DataNode<ILifestyleData> Lifestyle => Child(ref _lifestyle, () => new DataNode<ILifestyleData>(Session, () => SessionNode.Factory.CreateLifestyleData(Session)));
      public RemDataNode RemData => Child(ref _remData, () => new RemDataNode(Session));
   }

   /// <summary>Session.Client.Audiometry: the audiometry data, its editors and its audiogram views.</summary>
   public class AudiometryNode : DataNode<IAudiometryData>
   {
      private EditorsNode _editors;
      private readonly Dictionary<AudiogramSource, DataNode<IAudiogramsData>> _views = new Dictionary<AudiogramSource, DataNode<IAudiogramsData>>();

      internal AudiometryNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateAudiometryData(session)) { }

      public EditorsNode Editors => Child(ref _editors, () => new EditorsNode(Session));

      public DataNode<IAudiogramsData> Views(AudiogramSource source)
      {
         if (!_views.TryGetValue(source, out var node))
         {
            _views[source] = node = new DataNode<IAudiogramsData>(Session, () => SessionNode.Factory.CreateAudiogramsData(Session, source));
         }
         return node;
      }

      public IAudiogramData Audiogram(AudiogramSource source, Side side) => SessionNode.Factory.CreateAudiogramData(Session, source, side);
   }

   /// <summary>Session.Client.Audiometry.Editors: the office and in-situ audiogram editors.</summary>
   public class EditorsNode : Node
   {
      private DataNode<IOfficeAudiometryEditorDataInternal> _office;
      private DataNode<IInSituAudiometryEditorDataInternal> _inSitu;

      internal EditorsNode(SessionNode session) : base(session) { }

      public DataNode<IOfficeAudiometryEditorDataInternal> Office => Child(ref _office, () => new DataNode<IOfficeAudiometryEditorDataInternal>(Session, () => SessionNode.Factory.CreateOfficeAudiometryEditorData(Session)));
      public DataNode<IInSituAudiometryEditorDataInternal> InSitu => Child(ref _inSitu, () => new DataNode<IInSituAudiometryEditorDataInternal>(Session, () => SessionNode.Factory.CreateInSituAudiometryEditorData(Session)));
   }

   /// <summary>Session.Client.RemData: the REM data, and per type and side its values.</summary>
   public class RemDataNode : DataNode<IRemDataData>
   {
      internal RemDataNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateRemDataData(session)) { }

      public IDictionary<Side, DataNode<IRemDataTypeSideData>> this[RemDataType type]
      {
         get
         {
            var result = new Dictionary<Side, DataNode<IRemDataTypeSideData>>();
            foreach (Side side in Sides.Both)
            {
               result[side] = new DataNode<IRemDataTypeSideData>(Session, () => SessionNode.Factory.CreateRemDataTypeSideData(Session, type, side));
            }
            return result;
         }
      }
   }
}
