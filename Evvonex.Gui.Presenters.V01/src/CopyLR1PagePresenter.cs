/*
 * Implements the first copy wizard page, which lets the user pick the transfer direction and
 * choose among selectable transfer items. The direction radio group reads and writes
 * Session.Fitting.Transfer.Data.SourceSide through two lookup tables. On every activation the page
 * rebuilds its dynamic controls from the transfer data's selectable items in the
 * TransferSettingsItems group. Only single-group bands are turned into controls. A user's choice
 * in any of those controls is written back as the transfer data's SelectedItemId.
 */
using System.Collections.Generic;

using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;
using Evvonex.Gui.Views;


namespace Evvonex.Gui.Presenters.V01
{
    public class CopyLR1PagePresenter
        : BasePagePresenter, IWizardPagePresenter
    {
        private const string PageName = "CopyLR1PagePresenter";
        private const string FamilySelection = "AllFamilies";
        private const string GroupId = "TransferSettingsItems";

        public ISelectOne socTransferDirection;

        /// <summary>
        /// Maps radio item ids to the source side; for example, picking "idRightToLeft" sets
        /// SourceSide to Side.Right. This table and the reverse one below must hold the same pairs,
        /// or a lookup throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Side> _transferDirection = new Dictionary<string, Side>()
            { { "idLeftToRight", Side.Left }, { "idRightToLeft", Side.Right } };

        private static readonly Dictionary<Side, string> _reverseTransferDirection = new Dictionary<Side, string>()
            { { Side.Left, "idLeftToRight" }, { Side.Right, "idRightToLeft" } };

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // The current side is selected before the handler is attached, so this initial
            // assignment cannot reach TransferDirection_SelectionChanged through it.
            socTransferDirection.SelectedItemId = _reverseTransferDirection[Session.Fitting.Transfer.Data.SourceSide];
            socTransferDirection.SelectionChanged += new System.EventHandler<SelectionChangedEventArgs>(TransferDirection_SelectionChanged);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            
            // Rebuilding on every activation keeps the controls in step with transfer data that
            // may have changed since the page was last shown.
            UpdateControls();
        }

        protected override Band CreateBand(Evvonex.Gui.Common.IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, object bandSetKey)
        {
            // Every band that is not an ISingleGroupBand yields null instead of a band.
            if (blBand is Evvonex.Gui.Common.ISingleGroupBand)
            {
                SingleColumnBand band = new SingleColumnBand(blBand as Evvonex.Gui.Common.ISingleGroupBand, group);
                return band;
            }
            return null;
        }

        public event System.EventHandler ContentChanged;

        private void TransferDirection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selectedItemId = e.Item.Id;
            Session.Fitting.Transfer.Data.SourceSide = _transferDirection[selectedItemId];

            Log.Debug("Selected Item: {0}", selectedItemId);
        }

        private void UpdateControls()
        {
            // Without transfer data, no dynamic controls are built and the page stays as it was.
            if (Session.Fitting.Transfer.Data == null)
            {
                return;
            }

            List<Evvonex.Gui.Common.ISingleGroupBand> list = Session.Fitting.Transfer.Data.GetSelectableItems(GroupId);

            CreateDynamicControls(GroupId, list, FamilySelection, PageName);
        }

        protected override void OnDynamicControlChanged(IControl control, Band band, Evvonex.Gui.Common.Dynamic.Group group)
        {
            // Change events raised while the controls are being built are skipped, so only user
            // edits write SelectedItemId; controls that are not ISelectOne are ignored.
            if (!CreatingDynamicControls)
            {
                ISelectOne selOne = control as ISelectOne;
                if (selOne != null)
                {
                    Session.Fitting.Transfer.Data.SelectedItemId = selOne.SelectedItemId;
                }
            }
        }
    }
}
