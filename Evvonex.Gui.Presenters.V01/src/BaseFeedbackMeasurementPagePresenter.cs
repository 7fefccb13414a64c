using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
    ///<summary>
    /// Base presenter for the feedback measurement pages.
    ///</summary>
    public class BaseFeedbackMeasurementPagePresenter : FlowControlPagePresenter
    {
        ///<summary>
        /// Nothing to update.
        ///</summary>
        protected internal override void UpdateControls()
        {
        }

        /// <summary>
        /// Feedback measurement pages use no flow state info presenter.
        /// </summary>
        /// <param name="mappingViewName">name of the mapped view</param>
        /// <returns>always null</returns>
        protected override FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
        {
            // Returning null means these pages have no flow state info area.
            return null;
        }
    }
}
