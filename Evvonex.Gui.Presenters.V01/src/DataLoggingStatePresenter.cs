/*
 * Builds the data logging screen: after the base setup it turns off the program link button and
 * picks the wearing period to show. It then adds a statistics page, an environments page and
 * further pages, each switched on by a visibility flag in the logging data, and activates the
 * initial page once all are added. Each data-logging page passed to the page-creation hook is
 * configured with the chosen period.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
	public class DataLoggingStatePresenter : FrameProgramsStatePresenter
	{
		/// <summary>
		/// The default period; DoInitialize may switch it to Night before any page is added, so the
		/// hook hands every page the settled value.
		/// </summary>
		private WearingPeriod _wearingPeriod = WearingPeriod.FullDay;

		protected override void DoInitialize()
		{
			base.DoInitialize();
			programs.AllowLinkButton = false;
			var iLogging = Session.Fitting.Logging;
			// offer night data if there are no day data
			if (!iLogging[WearingPeriod.FullDay].HasData && iLogging[WearingPeriod.Night].HasData)
			{
				// Example: FullDay has no data and Night has data, so Night is used; if neither
				// has data, FullDay stays.
				_wearingPeriod = WearingPeriod.Night;
			}

			// Statistics and Environments are always added; every other page depends on its flag.
			this.AddPage<DataLoggingStatisticsPagePresenter>(Tokens.LBL_DL_BTN_STATISTICS);
			if (iLogging.Data.DisplayUsageDurationButtonVisible)
			{
				// The selector returns null, so this page gets no slot band from the period data,
				// and no side-presenter factory is passed.
				this.AddPage<DataLoggingDynamicPagePresenter>(Tokens.LBL_DL_BTN_UD, true).Configure(null, BaseDataLoggingPagePresenter.LoggingCategory.UsageDuration
																															, (ILoggingPeriodData loggingPeriodData) => null);
			}
			// This page reads EnvironmentSlotsBand from each period's data.
			this.AddPage<DataLoggingDynamicPagePresenter>(Tokens.LBL_DL_BTN_ENVIRONMENTS, true).Configure(null, BaseDataLoggingPagePresenter.LoggingCategory.Environments
																														   , (ILoggingPeriodData loggingPeriodData) => loggingPeriodData.EnvironmentSlotsBand);
			if (iLogging.Data.DisplayVCAdjustButtonVisible)
			{
				this.AddPage<DataLoggingVCAdjustPagePresenter>(Tokens.LBL_DL_BTN_VC_USAGE, true);
			}
			if (iLogging.Data.DisplayFeedbackRiskButtonVisible)
			{
				// Only this page passes a factory, the
				// CreatePresenter<DataLoggingFeedbackSidePresenter> method group, for its side
				// presenters; it reads FeedbackSlotsBand.
				this.AddPage<DataLoggingDynamicPagePresenter>(Tokens.LBL_DL_BTN_FEEDBACK, true).Configure(PresenterProvider.CreatePresenter<DataLoggingFeedbackSidePresenter>
																											 , BaseDataLoggingPagePresenter.LoggingCategory.Feedback
																											 , (ILoggingPeriodData loggingPeriodData) => loggingPeriodData.FeedbackSlotsBand);
			}
			if (iLogging.Data.DisplayLoopGainFeedbackButtonVisible)
			{
				// This page has the same label token and band as the feedback page but the
				// LoopGainFeedback category, so with both flags set two pages carry the same
				// label.
				this.AddPage<DataLoggingDynamicPagePresenter>(Tokens.LBL_DL_BTN_FEEDBACK, true).Configure(null, BaseDataLoggingPagePresenter.LoggingCategory.LoopGainFeedback
																														  ,
																														  (ILoggingPeriodData loggingPeriodData) => loggingPeriodData.FeedbackSlotsBand);
			}
			if (iLogging.Data.DisplayFineTuningProposalButtonVisible)
			{
				this.AddPage<DataLoggingFineTuningProposalPagePresenter>(Tokens.LBL_FINE_TUNING_PROPOSAL);
			}
			ActivateInitialPage();
		}

		protected override void OnPagePresenterCreated(BasePagePresenter presenter, int index)
		{
			// Pages not derived from BaseDataLoggingPagePresenter are left unconfigured.
			if (presenter is BaseDataLoggingPagePresenter)
			{
				var dataLoggingPresenter = (BaseDataLoggingPagePresenter)presenter;
				dataLoggingPresenter.Configure(_wearingPeriod);
			}
		}
	}
}
