/*
 * Turns off the grid's compression ratio display before base initialization runs.
 */
namespace Evvonex.Gui.Presenters.V01
{
    public class TuningGridPresenter : BaseGridPresenter
    {
        protected override void DoInitialize()
        {
            dataGrid.CompressionRatioVisible = false;
            base.DoInitialize();
        }
    }
}
