/*
 * Provides the audiogram for one side from the office audiometry editor. The constructor passes
 * that editor's data to the base class, then takes the side's audiogram view from its
 * business-layer audiogram editor.
 */
using Evvonex.Bl.Audiometry;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class OfficeAudiogramData : BaseAudiogramData, IAudiogramData
    {
        #region ctor
        internal OfficeAudiogramData(SessionNode session, Side side) : base(session, AudiogramSource.FittingOffice, side, 
            ((IBaseAudiometryEditorDataInternal)session.Client.Audiometry.Editors.Office.Data)) 
        {
            var audEdData = (OfficeAudiometryEditorData)session.Client.Audiometry.Editors.Office.Data;
            BlAudiogramView = audEdData.BlAudiogramEditor.GetAudiogramView(Side);
            // The view's hash code is logged in hex so traces can tell apart the views retrieved
            // for each side.
            Log.DebugDetails("OfficeAudiogramData() retrieved BlAudiogramView_{1:x} for {0}", Side, BlAudiogramView.GetHashCode());
        }
        #endregion

        #region dispose
        protected override void DoDisposeManagedResources()
        {
            base.DoDisposeManagedResources();
        }
        #endregion
    }
}
