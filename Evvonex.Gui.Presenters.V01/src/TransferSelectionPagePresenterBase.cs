/*
 * For each side, creates a side presenter through the subclass's CreatePresenter, initializes it
 * with the page context and shows or hides it by the session's available sides. Disposal disposes
 * every side presenter. Subclasses reach them through SidePresenters and call UpdateWizardButtons
 * to raise ContentChanged.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.Presenters.V01
{
    public abstract class TransferSelectionPagePresenterBase : BasePagePresenter, IWizardPagePresenter
    {
        private readonly IDictionary<Side, TransferSelectionSidePresenterBase> _sidePresenters = new Dictionary<Side, TransferSelectionSidePresenterBase>();

        protected abstract TransferSelectionSidePresenterBase CreatePresenter(Side side);

        protected override void DoInitialize()
        {
            base.DoInitialize();
            foreach (var side in Sides.Both)
            {
                var presenter = CreatePresenter(side);
                _sidePresenters[side] = presenter;
                presenter.Initialize(Context, side);
                UpdateHelper.UpdateVisibility(Session.Selection.AvailableSides, presenter, side);
            }
        }
        protected override void DoDisposeManagedResources()
        {
            foreach (var side in Sides.Both)
            {
                // Indexing by each side relies on DoInitialize having stored an entry for every
                // side.
                _sidePresenters[side].Dispose();
            }
            base.DoDisposeManagedResources();
        }

        public event EventHandler ContentChanged;

        protected IDictionary<Side, TransferSelectionSidePresenterBase> SidePresenters
        {
            get { return _sidePresenters; }
        }

        protected void UpdateWizardButtons()
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, new EventArgs());
            }
        }
    }
}
