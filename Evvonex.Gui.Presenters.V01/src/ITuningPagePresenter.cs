using System;

using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Interface of the TuningPagePresenters: Common interface of the Tuning1 and Tuning2PagePresenter.
    /// </summary>
    public interface ITuningPagePresenter
    {
        #region methods

        /// <summary>
        /// Initialize the Presenter, especially update the data.
        /// </summary>
        void Initialize();
        #endregion methods

        #region properties

        /// <summary>
        /// The curve wrapper of the associated Tuning view, used to activate subscriptions before Initialize is called.
        /// </summary>
        ITuning BlTuning { get; }
        #endregion properties

        #region methods

        /// <summary>
        /// Attach the events to the eventhandler.
        /// </summary>
        void Attach(EventHandler<CurveSelectionChangedEventArgs> tuning1SelectionChanged, EventHandler<EventArgs<Matrix<Boolean>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick);

        /// <summary>
        /// Detach the events from the eventhandler.
        /// </summary>
        void Detach(EventHandler<CurveSelectionChangedEventArgs> tuning1SelectionChanged, EventHandler<EventArgs<Matrix<Boolean>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick);
        #endregion methods
    }
}
