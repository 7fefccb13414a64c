using System;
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
      private AudiometryEditorNode<IOfficeAudiometryEditorDataInternal> _office;
      private AudiometryEditorNode<IInSituAudiometryEditorDataInternal> _inSitu;

      internal EditorsNode(SessionNode session) : base(session) { }

      public AudiometryEditorNode<IOfficeAudiometryEditorDataInternal> Office => Child(ref _office, () => new AudiometryEditorNode<IOfficeAudiometryEditorDataInternal>(Session, () => SessionNode.Factory.CreateOfficeAudiometryEditorData(Session)));
      public AudiometryEditorNode<IInSituAudiometryEditorDataInternal> InSitu => Child(ref _inSitu, () => new AudiometryEditorNode<IInSituAudiometryEditorDataInternal>(Session, () => SessionNode.Factory.CreateInSituAudiometryEditorData(Session)));

      /// <summary>The editor of an audiogram source: the in-situ one, or the office one for any other.</summary>
      public IBaseAudiometryEditor this[AudiogramSource source] => source == AudiogramSource.InSitu ? (IBaseAudiometryEditor)InSitu : Office;

      /// <summary>The audiogram of one side as the office editor holds it (with what is not applied yet).</summary>
      public IAudiogramData OfficeAudiogram(Side side) => SessionNode.Factory.CreateOfficeAudiogramData(Session, side);

      /// <summary>The audiogram of one side as the in-situ editor holds it.</summary>
      public IAudiogramData InSituAudiogram(Side side) => SessionNode.Factory.CreateInSituAudiogramData(Session, side);
   }

   /// <summary>An audiogram editor node: its data, and the editor's cursor (and in-situ) events.</summary>
   public interface IBaseAudiometryEditor
   {
      IBaseAudiometryEditorData Data { get; }
      event EventHandler NodeChanged;
      event EventHandler CursorChanged;
   }

   /// <summary>Session.Client.Audiometry.Editors.Office / .InSitu.</summary>
   public class AudiometryEditorNode<T> : DataNode<T>, IBaseAudiometryEditor where T : class, IBaseAudiometryEditorData
   {
      internal AudiometryEditorNode(SessionNode session, Func<T> create) : base(session, create) { }

      IBaseAudiometryEditorData IBaseAudiometryEditor.Data => Data;

      public event EventHandler CursorChanged
      {
         add { Data.CursorChanged += value; }
         remove { Data.CursorChanged -= value; }
      }

      public event EventHandler ToneIsPlayingChanged
      {
         add { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.ToneIsPlayingChanged += value; }
         remove { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.ToneIsPlayingChanged -= value; }
      }

      public event EventHandler TalkOverBusyChanged
      {
         add { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.TalkOverBusyChanged += value; }
         remove { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.TalkOverBusyChanged -= value; }
      }

      public event EventHandler HasConnectionErrorChanged
      {
         add { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.HasConnectionErrorChanged += value; }
         remove { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.HasConnectionErrorChanged -= value; }
      }

      public event EventHandler CanPrintChanged
      {
         add { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.CanPrintChanged += value; }
         remove { if (Data is IInSituAudiometryEditorDataInternal inSitu) inSitu.CanPrintChanged -= value; }
      }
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
