using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Always uses the acoustics info presenter and skips the base preview-action setup.
    /// </summary>
    public class HIDetectionAcousticsPagePresenter : HIDetectionPagePresenter
    {
        protected override FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
        {
            return PresenterProvider.CreateAndInitializePresenter<FlowStateInfoPresenter>
                ("HIDetectionAcousticsStateInfoPresenter", this, mappingViewName);
        }
    }
}
