using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Presenter of the first feedback measurement page, showing the current measurement information.
    /// </summary>
    public class FeedbackMeasurement1PagePresenter : BaseFeedbackMeasurementPagePresenter
    {
        #region Designer Controls

        // ReSharper disable InconsistentNaming
        // ReSharper disable UnassignedField.Global
        // ReSharper disable once WarnOnCanBecameReadOnly
        /// <summary>
        /// Label used for measurement information.
        /// </summary>
        public ILabel lblStartMeasurementInformation;

        /// <summary>
        /// Icon to represent kind of measurement information level.
        /// </summary>
        public IPicture pbxIcon;

        #endregion Designer Controls

        // ReSharper restore InconsistentNaming
        // ReSharper restore UnassignedField.Global

        /// <summary>
        /// Refreshes the data
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            UpdateControls();
        }

        /// <summary>
        /// Updates the measurement info to the latest state info.
        /// </summary>
        protected internal override void UpdateControls()
        {
            UpdateMeasurementInfo();
        }

        /// <summary>
        /// React to change of information list shared by both sides.
        /// </summary>
        protected override void OnInformationListChanged_Common()
        {
            base.OnInformationListChanged_Common();
            UpdateMeasurementInfo();
        }

        private void UpdateMeasurementInfo()
        {
            // With no information entry the label and icon keep whatever they showed before.
            if (StateInformation != null && StateInformation.InformationIdList.Count > 0)
            {
                // Only the first entry of the list is shown; any further entries are ignored.
                Token infoId = StateInformation.InformationIdList[0];
                lblStartMeasurementInformation.Token = infoId;
                switch (StateInformation.GetInformationType(infoId.Id))
                {
                    case Gui.BLFacade.V01.Data.InformationType.Error:
                        pbxIcon.Role = "MessageBoxIconError.Small";
                        break;
                    case Gui.BLFacade.V01.Data.InformationType.Warning:
                        pbxIcon.Role = "MessageBoxIconWarning.Small";
                        break;
                    default:
                        // Any information type other than error or warning clears the icon.
                        pbxIcon.Role = null;
                        break;
                }
            }
        }
    }
}
