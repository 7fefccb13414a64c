namespace Evvonex.Gui.Presenters.V01
{
    using Vcl.Common;

    public partial class FittingCommandHandlers
    {
        /// <summary>
        /// Sets the fitting calculation model the user chose. A model the data refuses cancels
        /// the action; the list and selection are rebuilt from the data either way.
        /// </summary>
        private void CommandHandler_FittingCalculationModel_IndexChanged(SelectOneAction action)
        {
            if (!Session.RemFit.Data.SetCalculationModelIndex(action.Command.SelectedIndex))
            {
                action.Cancel();
            }
            UpdateFittingCalculationModel();
        }
    }
}
