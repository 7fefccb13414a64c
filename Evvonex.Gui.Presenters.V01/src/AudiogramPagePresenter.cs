/*
 * Page presenter for the audiogram. On initialization it creates a child navigation presenter, and
 * on teardown it disposes that presenter. It reports uncommitted changes by combining the
 * navigation presenter's in-situ state with the session's audiometry data.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class AudiogramPagePresenter : BaseAudiogramPagePresenter
    {
        public BasePresenter audiogramNavigation;

        private bool _hasUncommittedInsituChanges;

        protected override void DoInitialize()
        {
            using (Log.GetIndenter("AudiogramPagePresenter.DoInitialize()"))
            {
                audiogramNavigation = PresenterProvider.CreateAndInitializePresenter<AudiogramNavigationPresenter>(this, "audiogramNavigation");
                base.DoInitialize();
            }
        }

        protected override void DoDisposeManagedResources()
        {

            DisposeSafely(ref audiogramNavigation);

            base.DoDisposeManagedResources();
        }

        public override bool HasUncommittedChanges
        {
            get
            {
                // The result is also stored in the field. It is true only when in-situ audiometry
                // has not started and the audiometry data asks for a resolution. The cast requires
                // the field to hold an AudiogramNavigationPresenter.
                return _hasUncommittedInsituChanges = !((AudiogramNavigationPresenter)audiogramNavigation).InSituAudiometryStarted
                    && Session.Client.Audiometry.Data.MustAskForResolution;
            }
        }
    }
}
