/*
 * Reports, for one audiogram source, which sides have an audiogram and when the source's data was
 * created. The audiogram-source editor is obtained lazily from the client data editor on first use
 * and kept until disposal. Every property read queries that editor afresh.
 */
using System;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.BLFacade.V01.Data {
   internal class AudiogramsData : BaseData, IAudiogramsData {
      #region Constructors
      #region Public Methods
      #endregion Public Methods
      internal AudiogramsData(
         SessionNode session,
         AudiogramSource source)
         : base( session ) {
         _source = source;
      }
      protected override void DoDisposeManagedResources() {
         // dispose of unmanaged resources
         DisposeSafely( ref _blAudiogramSourceEditor );
         base.DoDisposeManagedResources();
      }
      #endregion Constructors
      #region Public Properties
      public AudiogramSource Source => _source;

      /// <summary>
      /// AvailableSides is recomputed on each read, so this asks the editor every time.
      /// </summary>
      public bool IsAvailable => !AvailableSides.IsEmpty;

      public Sides AvailableSides => GetAvailableSides( Source );

      /// <summary>
      /// Returns an empty string when no side has an audiogram, so the date is requested only for a
      /// source that has data.
      /// </summary>
      public string DateOfCreation => IsAvailable ? Convert.Date( BlAudiogramSourceEditor.GetDateOfCreation( Source ) ) : "";
      #endregion Public Properties

      #region Private Methods
      #region Public Methods
      /// <summary>
      /// Get the sides for which there actually are audiograms.
      /// </summary>
      private Sides GetAvailableSides( AudiogramSource audiogramSource) {
         Sides sides = Sides.None;
         var audiogramSourceEditor = BlAudiogramSourceEditor;

         if( audiogramSourceEditor != null ) { 
            var testSides = Sides.Both;
            // Each side in Both is tested separately and ORed in. If just one side has an
            // audiogram, the result holds only that side; if none has one, it stays Sides.None.
            foreach( var testSide in testSides ) {
               if( audiogramSourceEditor.HasAudiogram(audiogramSource, testSide ) ) {
                  sides |= (Sides)testSide;
               }
            }
         } else {
            Log.Warning( "Failed to get an Audiogram-Source Editor" );
         }
         return sides;
      }
      #endregion Public Methods
      #endregion Private Methods

      private IAudiogramSourceEditor BlAudiogramSourceEditor {
         get {
            if( _blAudiogramSourceEditor == null ) {
               _blAudiogramSourceEditor = BlClientDataEditor.GetAudiogramSourceEditor();
            }
            return _blAudiogramSourceEditor;
         }
      }
      #region Fields
      #region Private Fields
      private readonly AudiogramSource _source;
      private IAudiogramSourceEditor _blAudiogramSourceEditor;
      #endregion Private Fields
      #endregion Fields
   }
}
