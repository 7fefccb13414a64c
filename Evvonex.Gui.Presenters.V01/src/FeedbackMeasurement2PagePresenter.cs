using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// A standard Presenter for a Flow Presenter
    /// </summary>
    public class FeedbackMeasurement2PagePresenter : BaseFeedbackMeasurementPagePresenter
    {
        #region Designer Controls
        // ReSharper disable InconsistentNaming
        // ReSharper disable UnassignedField.Global
        // ReSharper disable once WarnOnCanBecameReadOnly
        /// <summary>
        /// Label used for information about measuring progress at the right side.
        /// </summary>
        public ILabel lblRightMeasuring;

        /// <summary>
        /// Label used for information about measuring progress at the left side.
        /// </summary>
        public ILabel lblLeftMeasuring;

        /// <summary>
        /// Progress bar used for measuring progress visualization.
        /// </summary>
        public IProgress progressBar1;

        #endregion Designer Controls
        // ReSharper restore InconsistentNaming
        // ReSharper restore UnassignedField.Global

        protected internal override void UpdateControls()
        {
            UpdateMeasurementInfo(LeftStateSideInformation, lblLeftMeasuring);
            UpdateMeasurementInfo(RightStateSideInformation, lblRightMeasuring);
        }

        private void UpdateMeasurementInfo(IFlowSideInformation sideInfo, ILabel label)
        {
            // A side with no information clears its label, but an empty list leaves the label
            // unchanged.
            if (sideInfo != null)
            {
                var infoList = sideInfo.InformationIdList;

                if (infoList.Count > 0)
                {
                    label.Token = infoList[0];
                }
            }
            else
            {
                label.Token = null;
            }
        }

        protected override void OnProgressChanged()
        {
            base.OnProgressChanged();
            // StateInformation is not null-checked here, so progress events are expected only
            // while state information exists.
            progressBar1.Value = StateInformation.ProgressPercent;
        }

        /// <summary>
        /// React to change of information list on the left side.
        /// </summary>
        protected override void OnInformationListChanged_Left()
        {
            base.OnInformationListChanged_Left();
            // Like UpdateControls, this handles a left side with no information or an empty list.
            UpdateMeasurementInfo(LeftStateSideInformation, lblLeftMeasuring);
        }

        /// <summary>
        /// React to change of information list on the right side.
        /// </summary>
        protected override void OnInformationListChanged_Right()
        {
            base.OnInformationListChanged_Right();
            UpdateMeasurementInfo(RightStateSideInformation, lblRightMeasuring);
        }
    }
}
