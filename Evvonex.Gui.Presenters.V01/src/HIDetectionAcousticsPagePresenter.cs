using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Always uses the acoustics info presenter, which gets the state's preview action as the base
    /// gives it to the detection info presenter.
    /// </summary>
    public class HIDetectionAcousticsPagePresenter : HIDetectionPagePresenter
    {
        protected override FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
        {
            HIDetectionStateInfoPresenter presenter = PresenterProvider.CreatePresenter<HIDetectionStateInfoPresenter>
                ("HIDetectionAcousticsStateInfoPresenter", this, mappingViewName);
            presenter.Initialize(((HIDetectionStatePresenter)Parent).ShowPreviewAction);
            return presenter;
        }
    }
}
