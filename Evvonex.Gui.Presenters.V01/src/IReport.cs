namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Report that can also be previewed through its flow.
    /// </summary>
    public interface IReport : IPrintable
    {
        /// <summary>
        /// Shows the print preview dialog and start the flow
        /// </summary>
        void ShowFlowPreviewDialog();
    }
}
