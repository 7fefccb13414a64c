/*
 * Edits an audiogram taken from the base-data source. AvailableSides reports which ears have an
 * audiogram, and Apply hands the edited audiogram to the client data editor inside an updater
 * scope, then clears the local editor reference.
 */
using Evvonex.Bl;
using Evvonex.Bl.Interop;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class OfficeAudiometryEditorData :
        BaseAudiometryEditorData,
        IOfficeAudiometryEditorDataInternal
    {
        private const AudiogramSource SOURCE = AudiogramSource.BaseData;

        internal OfficeAudiometryEditorData(SessionNode session) :
            base(session, SOURCE)
        {
        }

        public override Sides AvailableSides
        {
            get
            {
                // Starts with no sides and ORs in each side of Sides.Both that has an audiogram,
                // so an audiogram only on the left gives just the left flag.
                Sides result = default(Sides);
                foreach (Side side in Sides.Both)
                {
                    if (BlAudiogramSourceEditor.HasAudiogram(Source, side))
                    {
                        result |= side;
                    }
                }
                return result;
            }
        }

        public override bool Apply()
        {
            // When CanApply is false, nothing is handed over and false is returned.
            if (!CanApply)
            {
                Log.DetailedFlow("{0}.Apply(): failed to apply changed audiogram!", GetType().Name);
                return false;
            }

            using (GetUpdater())
            {
                using (Log.GetIndenter("BaseAudiometryEditorData.Apply()"))
                {
                    BlClientDataEditor.SetAudiogramEditor(
                        BlAudiogramEditor);
                    Log.DetailedFlow(
                        "{0}.Apply(): applied changed audiogram and auto-saved to NOAH.",
                        GetType().Name);
                    // This is cleared only after SetAudiogramEditor returns, so if that call
                    // throws, the reference stays set.
                    BlAudiogramEditor = null;
                }
            }
            return true;
        }

    }
}
