/*
 * Audiogram data for one side and source that forwards the client data editor's audiometry change
 * events as its own Changed notification. The base class supplies the cached audiogram view and
 * the curve conversion.
 */
using System;
using Evvonex.Gui.BLFacade;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.BLFacade.V01.Data {
   internal class AudiogramData : BaseAudiogramData, IAudiogramData {
      #region Constructors
      #region Public Methods
      #endregion Public Methods
      internal AudiogramData(
         SessionNode session, 
         AudiogramSource source, 
         Side side)
         : base( session, source, side ) {
            // sign up for change events
            switch( source ) {
               // Only Office and InSitu subscribe; any other source receives no change events.
               case( AudiogramSource.Office ):
                  BlClientDataEditor.OfficeAudiometryChanged += ClientDataEditor_AudiometryChanged;
                  break;
               case( AudiogramSource.InSitu ):
                  BlClientDataEditor.InSituAudiometryChanged += ClientDataEditor_AudiometryChanged;
                  break;
            }
      }
      protected override void DoDisposeManagedResources() {
         // Both handlers are removed, whichever one the constructor attached.
         BlClientDataEditor.OfficeAudiometryChanged -= ClientDataEditor_AudiometryChanged;
         BlClientDataEditor.InSituAudiometryChanged -= ClientDataEditor_AudiometryChanged;
         base.DoDisposeManagedResources();
      }
      #endregion Constructors
      private void AudiometryData_Changed( object sender, EventArgs e ) {
         using( Evvonex.Common.Log.GetIndenter( Evvonex.Common.Log.TraceLevel.ProductFunctionality, "AudiogramData{{{2}/{1}}}_{0:X}.AudiometryData_Changed(), i.e. audiograms have changed", GetHashCode(), Side, Source )) {
            using( GetUpdater() ) {
               // Assigning null disposes the view through the base setter, so the next access
               // fetches a fresh one.
               BlAudiogramView = null;
               RaiseChanged();
            }
         }
      }
      private void ClientDataEditor_AudiometryChanged( object sender, EventArgs e ) {
         using( Evvonex.Common.Log.GetIndenter( Evvonex.Common.Log.TraceLevel.ProductFunctionality, "AudiogramData{{{2}/{1}}}_{0:X}.ClientDataEditor_AudiometryChanged()", GetHashCode(), Side, Source ) ) {
            using( GetUpdater() ) {
               // Unlike AudiometryData_Changed, this keeps the cached view, which the base getter
               // replaces only once it reports invalid.
               RaiseChanged();
            }
         }
      }
   }
}
