/*
 * Presenters for the per-side pages of a settings transfer flow. The base class holds the side,
 * passes it to the view, and on activation shows the instrument's marketing name when the
 * selection has that side. The first two pages fetch single-group bands for a fixed group id,
 * build single-column dynamic controls from them, and write a select-one control's chosen id back
 * into the selection data, ignoring changes raised while the controls are being created. The
 * summary page picks its success or failure text at initialization and shows it only for the sides
 * it is told to show.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class TransferSelectionSidePresenterBase : BasePresenter, ISideAware
    {
        #region [ Public Methods ]

        /// <summary>
        /// Side is set before Initialize(context), so anything that call runs already sees the
        /// right side; the cast requires View to implement ISideAware.
        /// </summary>
        internal void Initialize(SapphireContext context, Side side)
        {
            Side = side;

            ((ISideAware)View).Side = side;

            Initialize(context);
        }

        #endregion Public Methods

        #region [ Protected Methods ]

        protected override void OnActivate()
        {
            base.OnActivate();

            if (Session.Selection.AvailableSides.Contains(Side))
            {
                // The label is hidden in the other branch, so no name from an earlier activation
                // is left showing.
                lblHiTypeName.Text = Session.Selection[Side].Instrument.Data.MarketingName.Text;
                lblHiTypeName.Visible = true;
            }
            else
            {
                lblHiTypeName.Visible = false;
            }
        }

        #endregion Protected Methods

        #region [ Public Properties ]

        public Side Side { get; set; }

        #endregion Public Properties

        #region [ Controls ]

        public ILabel lblHiTypeName;

        #endregion Controls
    }

    public class TransferSelection1SidePresenter : TransferSelectionSidePresenterBase 
    {
        #region [ Protected Methods ]

        protected override void OnActivate()
        {
            base.OnActivate();

            // AvailableSides is checked first, so the selection data is asked whether to show
            // choices only for a side that exists.
            if (Session.Selection.AvailableSides.Contains(Side) && Session.Selection.Data.ShowHiTransferChoices(Side))
            {
                lblFittedBefore.Token = Session.Selection.Data.GetHiTransferIntro(Side);
                lblFittedBefore.Visible = true;
                lblHowToProceed.Visible = true;
            }
            else
            {
                lblFittedBefore.Visible = false;
                lblHowToProceed.Visible = false;
            }

            // Controls are rebuilt on every activation, whether or not the intro labels are shown.
            UpdateControls();
        }

        protected override Band CreateBand(IBand blBand, Vcl.Common.Dynamic.Group group, object bandSetKey)
        {
            // Only ISingleGroupBand bands become columns; any other band yields null.
            var swBand = blBand as ISingleGroupBand;
            if (swBand != null)
            {
                return new SingleColumnBand(swBand, group);
            }

            return null;
        }

        #endregion Protected Methods

        #region [ Private Methods ]

        private void UpdateControls()
        {
            // The group id is both the key for fetching bands and the first argument to
            // CreateDynamicControls.
            const string PageName = "TransferSelection1SideView";
            const string FamilySelection = "AllFamilies";
            const string GroupId = "TransferSettingsChoices";

            List<ISingleGroupBand> bands = Session.Selection.Data.GetAvailableHiTransferChoices(Side, GroupId);

            CreateDynamicControls(GroupId, bands, FamilySelection, PageName);
        }

        #endregion Private Methods

        #region [ Event Handlers ]

        protected override void OnDynamicControlChanged(IControl control, Band band, Gui.Common.Dynamic.Group group)
        {
            // Changes raised while the controls are being built are ignored, so initial values are
            // not written back as user choices.
            if (CreatingDynamicControls)
            {
                return;
            }

            // Only select-one controls carry a choice; other control types are ignored.
            var combobox = control as ISelectOne;
            if (combobox != null)
            {
                Session.Selection.Data.SetHiTransferChoiceId(Side, combobox.SelectedItemId);
            }
        }

        #endregion Event Handlers

        #region [ Controls ]

        public ILabel lblFittedBefore;
        public ILabel lblHowToProceed;

        #endregion Controls
    }

    public class TransferSelection2SidePresenter : TransferSelectionSidePresenterBase 
    {
        #region [ Protected Methods ]

        protected override void OnActivate()
        {
            base.OnActivate();

            // Unlike the first page, no intro token is set here; only the heading's visibility
            // depends on the side and the data.
            if (Session.Selection.AvailableSides.Contains(Side) && Session.Selection.Data.ShowHiTransferSelectableItems(Side))
            {
                lblWhatToTransfer.Visible = true;
            }
            else
            {
                lblWhatToTransfer.Visible = false;
            }

            UpdateControls();
        }

        protected override Band CreateBand(IBand blBand, Vcl.Common.Dynamic.Group group, object bandSetKey)
        {
            var swBand = blBand as ISingleGroupBand;
            if (swBand != null)
            {
                return new SingleColumnBand(swBand, group);
            }

            return null;
        }

        #endregion Protected Methods

        #region [ Private Methods ]

        private void UpdateControls()
        {
            const string PageName = "TransferSelection2SideView";
            const string FamilySelection = "AllFamilies";
            const string GroupId = "TransferSettingsItems";

            List<ISingleGroupBand> bands = Session.Selection.Data.GetAvailableHiTransferSelectableItems(Side, GroupId);

            CreateDynamicControls(GroupId, bands, FamilySelection, PageName);
        }

        #endregion Private Methods

        #region [ Event Handlers ]

        protected override void OnDynamicControlChanged(IControl control, Band band, Gui.Common.Dynamic.Group group)
        {
            if (CreatingDynamicControls)
            {
                return;
            }

            var combobox = control as ISelectOne;
            if (combobox != null)
            {
                // Stores the chosen id as the side's selected transfer item, whereas the first
                // page stores it as the transfer choice.
                Session.Selection.Data.SetHiTransferSelectedItemId(Side, combobox.SelectedItemId);
            }
        }

        #endregion Event Handlers

        #region [ Controls ]

        public ILabel lblWhatToTransfer;

        #endregion Controls
    }

    public class TransferSelectionSummarySidePresenter : TransferSelectionSidePresenterBase
    {
        protected override void DoInitialize()
        {
            base.DoInitialize();

            // The result text is chosen once at initialization; for an absent side the token is
            // left as it was.
            if (Session.AvailableSides.Contains(Side))
            {
                lblSettingsTransferred.Token = Session.Selection.Data.WasSideTransferred(Side) ? Tokens.LBL_SEL_INFO_TRANSFER_SUCCESS : Tokens.LBL_SEL_INFO_TRANSFER_FAILED;
            }
        }

        /// <summary>
        /// Write-only: it controls visibility alone, whether or not a result token was set for this
        /// side.
        /// </summary>
        internal Sides SidesToShowHiTransferResult
        {
            set
            {
                lblSettingsTransferred.Visible = value.Contains(Side);
            }
        }

        #region [ Controls ]

        public ILabel lblSettingsTransferred;

        #endregion Controls
    }
}
