/*
 * Detection page presenter that can be given a light session to use instead of the base session.
 * It builds its flow-state info presenter from a configurable id, and passes the parent detection
 * state's preview action when the created presenter is a detection info presenter.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Presenters.V01
{
    public class HIDetectionPagePresenter : FlowControlPagePresenter
    {
        private ISessionLight _sessionLight;
        public void Configure(ISessionLight sessionLight)
        {
            _sessionLight = sessionLight;
        }

        protected ISessionLight Session
        {
            // A session given to Configure takes precedence. Otherwise the base session is cast,
            // which requires it to implement ISessionLight.
            get { return _sessionLight ?? (ISessionLight)base.Session; }
        }

        protected override FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
        {
            FlowStateInfoPresenter presenter = PresenterProvider.CreatePresenter<FlowStateInfoPresenter>(FlowStateInfoPresenterId, this, mappingViewName);
            HIDetectionStateInfoPresenter hiDetectionPresenter = presenter as HIDetectionStateInfoPresenter;
            // The preview action is taken from the parent, which must then be a
            // HIDetectionStatePresenter. Any other info presenter gets a plain Initialize.
            if (hiDetectionPresenter != null)
            {
                hiDetectionPresenter.Initialize(((HIDetectionStatePresenter)Parent).ShowPreviewAction);
            }
            else
            {
                presenter.Initialize();
            }
            return presenter;
        }
    }
}
