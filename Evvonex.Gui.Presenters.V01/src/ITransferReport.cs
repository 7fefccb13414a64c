using Evvonex.Gui.BLFacade;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Initialize must be called before ShowFlowPreviewDialog starts the flow.
    /// </summary>
    public interface ITransferReport : IReport
    {
        /// <summary>
        /// The Report has to be initialized before the flow is started
        /// to configure the AllChannelTransferSettingsInfo.
        /// </summary>
        /// <param name="transferSettingsResultInfo"></param>
        void Initialize(ITransferSettingsResultInfo transferSettingsResultInfo);
    }
}
