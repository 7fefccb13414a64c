using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;
using Evvonex.Localization;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// Presenter for the Data Logging pages
	/// </summary>
    public abstract class BaseDataLoggingPagePresenter : BasePagePresenter
	{
		#region Fields...

		/// <summary>
		/// Defines the catgeory for the logging. Has to be set by the derived classes.
		/// </summary>
        public enum LoggingCategory
		{
            /// <summary>
            /// Category Statistics
            /// </summary>
			Statistics,
            /// <summary>
            /// Category Environments
            /// </summary>
			Environments,
            /// <summary>
            /// Category VC Adjust
            /// </summary>
			VCAdjust,
            /// <summary>
            /// Category Feedback
            /// </summary>
			Feedback,
            /// <summary>
            /// Category Loop Gain
            /// </summary>
            LoopGainFeedback,
            /// <summary>
            /// Category VC Adjust By Input
            /// </summary>
		    VCAdjustByInput,
            /// <summary>
            /// Category Usage Duration
            /// </summary>
            UsageDuration
		}

		/// <summary>
		/// Presenter for logging active checkbox
		/// </summary>
		[View("chkLoggingActive")]
		public IBool ckbLoggingActive;

		/// <summary>
		/// The category.
		/// Derived classes need to supply the value for this abstract property.
		/// </summary>
        public abstract LoggingCategory Category { get; }

		/// <summary>
		/// Presenters for the two sides
		/// </summary>
		Dictionary<Side, DataLoggingSidePresenter> _sidePresenters;
        #endregion

        #region Properties...

        /// <summary>
        /// Wearing period
        /// </summary>
        protected WearingPeriod WearingPeriod { get; private set; }

        /// <summary>
        /// Handling for side dependent presenters
        /// </summary>
        protected Dictionary<Side, DataLoggingSidePresenter> SidePresenters { get { return _sidePresenters; } }

        #endregion

        #region Methods...

        /// <summary>
        /// Configure the presenter.
        /// This routine should be called before "Initialize()".
        /// </summary>
        /// <param name="wearingPeriod"></param>
        internal void Configure(WearingPeriod wearingPeriod)
        {
            // Must run before Initialize, because DoInitialize passes WearingPeriod to each side
            // presenter.
            WearingPeriod = wearingPeriod;
        }
        #endregion

        #region Event Handlers...

        /// <summary>
        /// Do initializing presenter logic (Model).
        /// </summary>
		protected override void DoInitialize()
		{
			base.DoInitialize();

            ckbLoggingActive.SelectionChanged += CkbLoggingActive_SelectionChanged;

			_sidePresenters = new Dictionary<Side, DataLoggingSidePresenter>();
            // Only the sides the session offers get a presenter, so the dictionary may hold one
            // entry or two.
            foreach (var side in Session.AvailableSides)
            {
                // Any side other than Left maps to the right view.
                _sidePresenters.Add(side, CreateDataLoggingSidePresenter(side == Side.Left ? "DataViewLeft" : "DataViewRight"));
                // Category is read from the derived class here, so its override must not depend on
                // state set after initialization.
                _sidePresenters[side].Configure(WearingPeriod, side, Category);
                _sidePresenters[side].Initialize();
            }
        }

        /// <summary>
        /// Instantiate the presenter class for data logging on one side.
        /// Some pages (e.g. feedback) do need a derived class for this.
        /// </summary>
        /// <param name="mappingViewName">The user control to map onto</param>
        /// <returns></returns>
        protected virtual DataLoggingSidePresenter CreateDataLoggingSidePresenter(string mappingViewName)
        {
            return PresenterProvider.CreatePresenter<DataLoggingSidePresenter>(this, mappingViewName);
        }

		/// <summary>
		/// Real activation part of the presenter.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();

		    // SelectedInitial sets the checkbox from the fitting, so that loading the value does
		    // not go through the handler that records an undo step.
		    ckbLoggingActive.SelectedInitial = Session.Fitting.Logging.Data.GetLoggingEnabled();
            // The checkbox can be shown checked yet disabled when logging may not be enabled.
            ckbLoggingActive.Enabled = Session.Fitting.Logging.Data.CanEnableLogging;
            foreach (var sidePresenter in _sidePresenters.Values)
            {
                sidePresenter.UpdateData();
                sidePresenter.Show();
            }

		    // Subscribed per activation and removed in OnDeactivate, so undo or other changes to
		    // logging refresh the checkbox only while the page is visible.
		    Session.Fitting.Logging.NodeChanged += new EventHandler(Logging_NodeChanged);
            ((IBaseDataLoggingPageView)View).LoggingActiveInfo = Session.Fitting.Logging.Data.LoggingInfo;
        }

        /// <summary>
        /// Real deactivation part of the presenter.
        /// </summary>
		protected override void OnDeactivate()
		{
            ((IBaseDataLoggingPageView)View).LoggingActiveInfo = null;
            // Removing a fresh delegate works because delegate equality compares target and
            // method, not instance.
            Session.Fitting.Logging.NodeChanged -= new EventHandler(Logging_NodeChanged);
            base.OnDeactivate();
		}


		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		protected override void DoDisposeManagedResources()
		{
		    ckbLoggingActive.SelectionChanged -= CkbLoggingActive_SelectionChanged;

			// Null when the presenter is disposed before DoInitialize ran.
			if (_sidePresenters != null)
			{
				foreach (var sidePresenter in _sidePresenters.Values)
				{
					sidePresenter.Dispose();
				}
			}

			base.DoDisposeManagedResources();
		}

        #endregion

        #region CheckBox handling

        /// <summary>
        /// handler for the loggingActive check box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CkbLoggingActive_SelectionChanged(object sender, EventArgs e)
		{
            // The undo label follows the new checkbox value, and the change is recorded inside the
            // scope so it can be undone as one step.
            using (Context.ActionManager.GetUndoableActionScope(ckbLoggingActive.Selected ? Tokens.UNDO_DATALOGGING_ACTIVATE : Tokens.UNDO_DATALOGGING_DEACTIVATE))
            {
                Session.Fitting.Logging.Data.SetLoggingEnabled(ckbLoggingActive.Selected);
            }
		}

		/// <summary>
		/// handler for the loggingActive check box
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void Logging_NodeChanged(object sender, EventArgs e)
		{
            // Uses SelectedInitial so that reflecting an outside change does not record a new
            // undoable action.
            ckbLoggingActive.SelectedInitial = Session.Fitting.Logging.Data.GetLoggingEnabled();
            foreach (var sidePresenter in _sidePresenters.Values)
            {
                sidePresenter.UpdateData();
            }
            ((IBaseDataLoggingPageView)View).LoggingActiveInfo = Session.Fitting.Logging.Data.LoggingInfo;
		}

		#endregion
	}
}
