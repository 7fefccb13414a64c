/*
 * Advanced tuning page whose business-layer tuning is Tuning3 of the slot that is active at each
 * access, so the page follows a change of active program. Attach and Detach ignore the
 * tuning1SelectionChanged handler and pass the other three to the base class. Detach must
 * therefore receive the same three handlers that Attach was given.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Advanced tuning page over the Tuning3 grids of the active program.
    /// </summary>
    public class Tuning3PagePresenter : BaseAdvancedTuningPagePresenter, ITuningPagePresenter
    {
        public override ITuning BlTuning
        {
            get { return Session.Fitting.Slots.Active.Tuning3; }
        }

        public void Attach(EventHandler<CurveSelectionChangedEventArgs> tuning1SelectionChanged, EventHandler<EventArgs<Matrix<Boolean>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick)
        {
            Attach(dataGridSelectionChanged, trigCompressionLeftClick, trigCompressionRightClick);
        }

        public void Detach(EventHandler<CurveSelectionChangedEventArgs> tuning1SelectionChanged, EventHandler<EventArgs<Matrix<Boolean>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick)
        {
            Detach(dataGridSelectionChanged, trigCompressionLeftClick, trigCompressionRightClick);
        }
    }
}
