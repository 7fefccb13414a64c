/*
 * Drives a five-page hearing-instrument selection wizard: instrument selection (0), two
 * transfer-selection pages (1, 2), acoustics (3) and a transfer summary (4). Next and Back skip
 * the transfer pages when no side needs them, re-evaluating this before each move. Accept on
 * acoustics jumps to the summary only when Next has cached a non-empty set of sides, and passes
 * that set to the summary presenter. Button states are recomputed after every move and on the base
 * class's refresh event.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    public class HISelectionWizardPresenter : WizardPresenter
    {
        #region fields

        /// <summary>
        /// True when at least one side reports transfer choices, which decides whether page 1 is
        /// shown; refreshed by EvaluateShowChoicesAndItems.
        /// </summary>
        private bool _mustShowHiTransferChoices;
        /// <summary>
        /// True when at least one side reports selectable transfer items, which decides whether
        /// page 2 is shown.
        /// </summary>
        private bool _mustShowHiTransferSelectableItems;

        /// <summary>
        /// Cached only in Next, so Accept acts on the value read at the last forward move.
        /// </summary>
        private Sides _sidesToShowHiTransferResult;

        #endregion fields

        #region methods

        /// <summary>
        /// The order of these pages fixes the indices 0 to 4 that are hard-coded in Next, Back,
        /// BtnAccept_Click and UpdateWizardButtons.
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();

            AddPage<HISelectionPagePresenter>(Tokens.DLT_HEARING_INSTRUMENT);
            AddPage<TransferSelection1PagePresenter>(Tokens.DLT_TRANSFER_SETTINGS);
            AddPage<TransferSelection2PagePresenter>(Tokens.DLT_TRANSFER_SETTINGS);
            AddPage<AcousticsSelectionPagePresenter>(Tokens.DLT_ACOUSTICS);
            AddPage<TransferSelectionSummaryPagePresenter>(Tokens.DLT_TRANSFER_SUMMARY);
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            StartWizard();
            GetPageTitle(Tokens.DLT_HEARING_INSTRUMENT);

            // subscribe to the accept Button click for change the current page to the selection summary page
            btnAccept.Click += BtnAccept_Click;
        }

        protected override void OnDeactivate()
        {
            btnAccept.Click -= BtnAccept_Click;

            base.OnDeactivate();
        }

        protected override BasePresenter DoCreatePagePresenter(int page)
        {
            // Do the Default creation of the Presenter for the given Index.
            BasePresenter pagePresenter = base.DoCreatePagePresenter(page);

            // Configure the page presenter if the page presenter is from the type BaseHIAndGraphPagePresenter.
            BaseHIAndGraphPagePresenter baseHIAndGraphPagePresenter = pagePresenter as BaseHIAndGraphPagePresenter;

            // Other page types are returned as created, without the selection session.
            if (baseHIAndGraphPagePresenter != null)
            {
                // configure the page presenter with the selection session.
                baseHIAndGraphPagePresenter.Configure(Session.Selection);
            }

            return pagePresenter;
        }

        protected override void UpdateWizardButtons(object sender, EventArgs e)
        {
            UpdateWizardButtons();
        }

        protected override string GetPageTitle(Token token)
        {
            // Prefixes every page title with the selection token text and a dash.
            return Tokens.DLT_SELECTION.Text + " - " + base.GetPageTitle(token);
        }

        void BtnAccept_Click(object sender, EventArgs e)
        {
            Context.ShowWaitCursor(true);

            EvaluateShowChoicesAndItems();

            // An empty set leaves the wizard on its current page.
            if (_sidesToShowHiTransferResult.IsEmpty == false)
            {
                // Set the current page to the selection summary page.
                CurrentPageIndex = 4;

                // update the page presenter with the changed sides.
                TransferSelectionSummaryPagePresenter transferSelectionSummaryPagePresenter = (TransferSelectionSummaryPagePresenter)CurrentPagePresenter;
                // The cast holds because index 4 is the summary page, added last in DoInitialize.
                transferSelectionSummaryPagePresenter.SidesToShowHiTransferResult = _sidesToShowHiTransferResult;

                UpdateWizardButtons();
            }
        }

        protected override void Next()
        {
            Context.ShowWaitCursor(true);

            EvaluateShowChoicesAndItems();

            // 0 = HISelectionPage, 1 = TransferSelection1Page, 2 = TransferSelection2Page, 3 = AcousticsSelectionPage
            int iCurrentPageIndex = CurrentPageIndex;


            // do not show the transfer selection pages 1 and 2 if not both
            if ((iCurrentPageIndex == 0 && _mustShowHiTransferChoices == false) || (iCurrentPageIndex == 1 && _mustShowHiTransferSelectableItems == false))
            {
                // Example: on page 0 with no side offering choices, Next jumps straight to
                // acoustics (3) and skips both transfer pages.
                CurrentPageIndex = 3;
            }
            else
            {
                CurrentPageIndex++;
            }

            // Read after the move, and BtnAccept_Click relies on this copy.
            _sidesToShowHiTransferResult = Session.Selection.Data.SidesToShowHiTransferResult;

            // when leaving the 2nd transfer selection page with sides to show, keep the wizard open on accept.
            IHISelectionWizardView view = (IHISelectionWizardView)View;

            // True only when the move started on page 2 (for example 2 to 3) and some side has a
            // result to show; any other move clears it.
            view.KeepOpenOnAccept = (iCurrentPageIndex == 2 && _sidesToShowHiTransferResult.IsEmpty == false);

            UpdateWizardButtons();
        }

        protected override void Back()
        {
           Context.ShowWaitCursor(true);

            EvaluateShowChoicesAndItems();

            // 0 = HISelectionPage, 1 = TransferSelection1Page, 2 = TransferSelection2Page, 3 = AcousticsSelectionPage
            int iCurrentPageIndex = CurrentPageIndex;

            // do not show the transfer selection pages 1 and 2 if not both
            if (iCurrentPageIndex == 3 && _mustShowHiTransferChoices == false)
            {
                // Mirrors the skip in Next: without choices, page 1 was never reached, so Back
                // returns to page 0.
                CurrentPageIndex = 0;
            }
            else if (iCurrentPageIndex == 3 && _mustShowHiTransferSelectableItems == false)
            {
                // Choices but no selectable items means page 2 was skipped, so Back returns to
                // page 1.
                CurrentPageIndex = 1;
            }
            else
            {
                CurrentPageIndex--;
            }

            UpdateWizardButtons();
        }

        private void EvaluateShowChoicesAndItems()
        {
            ISelection selService = Session.Selection;

            foreach (Side side in Sides.Both)
            {
                // The loop stops at the first side that returns true; if none does, the flag keeps
                // the last side's false, so it means "any side".
                _mustShowHiTransferChoices = selService.Data.ShowHiTransferChoices(side);

                if (_mustShowHiTransferChoices)
                {
                    break;	// exit the foreach
                }
            }

            foreach (Side side in Sides.Both)
            {
                _mustShowHiTransferSelectableItems = selService.Data.ShowHiTransferSelectableItems(side);

                if (_mustShowHiTransferSelectableItems)
                {
                    break;	// exit the foreach
                }
            }
        }

        private void UpdateWizardButtons()
        {
            ISelection selService = Session.Selection;

            // Accept is offered only on acoustics and Next on every other page, and both require
            // CanApplySelection.
            btnAccept.Enabled = (CurrentPageIndex == 3 && selService.Data.CanApplySelection);
            btnNext.Enabled = (CurrentPageIndex != 3 && selService.Data.CanApplySelection);

            // The summary page is terminal: the navigation buttons are hidden and Cancel is
            // relabelled as Close.
            if (CurrentPageIndex == 4)
            {
                btnBack.Visible = false;
                btnNext.Visible = false;
                btnAccept.Visible = false;
                btnCancel.Token = Tokens.BTN_CLOSE;
            }
        }

        #endregion methods
    }
}
