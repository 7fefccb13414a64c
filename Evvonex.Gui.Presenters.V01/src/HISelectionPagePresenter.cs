#region Using Directives

using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using static Evvonex.Gui.Common.Constants;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;
using Evvonex.Gui.BLFacade.V01;

#endregion Using Directives

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  /// Explicit wizard page to select individual hearing instrument(s) from within a selected family.
  /// </summary>
    public partial class HISelectionPagePresenter : BaseHIAndGraphPagePresenter, IWizardPagePresenter
    {
        #region SubClasses

        /// <summary>
        /// Utility nested class to conveniently disable the event handling methods of the outer class.
        /// </summary>
        private class EventLock : Disposable
        {
            /// <summary>
            /// The count is static, so it is shared by every instance of this presenter; locks
            /// taken on one page instance also block event handling on any other.
            /// </summary>
            private static int _count = 0;
            private HISelectionPagePresenter _pres;
            public EventLock(HISelectionPagePresenter pres)
            {
                _pres = pres;
                // Only the outermost lock detaches the handlers, so nested locks never unsubscribe
                // twice.
                if (_count == 0)
                    _pres.DisableEvents();
                _count++;
            }
            protected override void DoDisposeManagedResources()
            {
                // Each dispose must pair with exactly one constructor call; disposing twice drops
                // the count below zero and events stay detached until the count returns to zero.
                _count--;
                // Handlers are re-attached only when the last nested lock is released.
                if (_count == 0)
                    _pres.EnableEvents();
            }
            /// <summary>
            /// Handlers check this as well as being detached, because a handler invoked while a
            /// lock is held must not act on the selection.
            /// </summary>
            public static bool IsUnlocked { get { return _count == 0; } }
        }
        #endregion SubClasses

        #region Members

        /// <summary>
        /// Holds one entry per side, reset to null by InitMaps whenever the family changes.
        /// </summary>
        private Dictionary<Side, Token?> _lastKnownSelectedItems = new Dictionary<Side, Token?>();
        private bool _areSelectedHIsCompatible;

        #endregion Members

        #region VCL EventHandling

        public IBool btnCouple;
        public ISelectOne cbxFamilies;
        /// <summary>
        /// Setter only: the view assigns the list box, which is stored per side for the side-based
        /// lookups below.
        /// </summary>
        public ISelectOne lbxTypesRight { set { _listBoxes[Side.Right] = value; } }
        public ISelectOne lbxTypesLeft { set { _listBoxes[Side.Left] = value; } }
        #endregion VCL EventHandling

        #region IWizardPagePresenter Members

        public event System.EventHandler ContentChanged;

        #endregion

        #region Public Members

        public IDictionary<Side, ISelectOne> ListBoxes { get { return _listBoxes; } }

        #endregion Public Members

        #region EventHandling

        private readonly IDictionary<Side, ISelectOne> _listBoxes = new Dictionary<Side, ISelectOne>();

        #endregion EventHandling

        #region Creation

        public HISelectionPagePresenter()
        { }

        #endregion Creation

        #region Overridables

        protected override BaseResponseGraphPresenter CreateGraphPresenter(string mappingViewName)
        {
            SelectionGraphPresenter gp = PresenterProvider.CreatePresenter<SelectionGraphPresenter>(this, mappingViewName);
            gp.Configure(this.Session);
            // In Lifebank mode the graph is still created and configured but kept hidden.
            if (RuntimePreferences.UIMode == UIMode.Lifebank) gp.Hide();
            return gp;
        }

        protected override Evvonex.Gui.BLFacade.V01.IResponseGraph GetBLResponseGraph(Side side)
        {
            return ((ISideProvider<ISelectionSide>)Selection)[side].Graph;
        }

        /// <summary>
        /// Initialize the presenter.
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();
            
            // Initialize members
            InitMaps();

            // Initialize combo box "Product Family"
            InitFamiliesComboBox();

            // Create dynamic controls
            ISelectionData data = this.Selection.Data;
            if (data != null)
            {
                // Band sets are created only when the data supplies at least one style or feature,
                // so an empty list yields no band set at all.
                if (data.Styles.Count > 0) CreateDynamicControls("HIStyleBands", data.Styles , "AllFamilies", "Selection");
                if (data.Features.Count > 0) CreateDynamicControls("HIFeatureBands", data.Features, "AllFamilies", "Selection");
            }

            // Intialize VCL listboxes
            foreach (var side in Sides.Both)
                ListBoxes[side].Tag = side;

            // The couple button is never shown or usable on this page.
            btnCouple.Visible = false;
            btnCouple.Enabled = false;
		
      }

        /// <summary>
        /// Initialize presenter after the call of the method "LinkView" has been called.
        /// </summary>
        protected override void DoInitializeAfterView()
        {
            base.DoInitializeAfterView();
        }

        /// <summary>
        /// Do post-activate actions
        /// </summary>
        protected override void DoActivateAfterView()
        {
            base.DoActivateAfterView();

            // Refresh listbox content
            RefreshListBoxesContent();
        }

        /// <summary>
        /// Create a new hearing instrument family band.
        /// </summary>
        /// <param name="blBand">The Business layer band, or null if a container band is to be created.</param>
        /// <param name="group">The vcl group, or null of a container band is to be created</param>
        protected override Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, object bandSetKey)
        {
            // Only single-group bands are supported here; any other band type, including a null
            // container band, yields null.
            if (blBand is ISingleGroupBand)
                return new SingleColumnBand(blBand as ISingleGroupBand, group);
            return null;
        }

        /// <summary>
        /// Process a change of a dynamic control.
        /// </summary>
        protected override void OnDynamicControlChanged(IControl control, Band band, Evvonex.Gui.Common.Dynamic.Group group)
        {
            // Exit if dynamic controls are currently created.
            if (this.CreatingDynamicControls)
                return;

            // Propagate new dynamic data into the selection
            var data = this.Selection.Data;
            // A change is offered to both styles and features, since the control may belong to
            // either band set.
            this.OnDynamicControlChanged(control, band, group, data.Styles);
            this.OnDynamicControlChanged(control, band, group, data.Features);

            // Refresh list boxes
            RefreshListBoxesContent();
        }

        /// <summary>
        /// Presenter activation.
        /// </summary>
        protected override void OnActivate()
        {
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        protected override bool ShouldDisplaySide(Side side)
        {
            return true;
        }

        protected override string GetHIImagePath(Side side)
        {
            // Index zero or below means no instrument chosen for this side, so no image is shown.
            if (Selection.Data.GetHIIndex(side) > 0)
            {
                ISelectItem selectedItem = ListBoxes[side].SelectedItem;
                if (selectedItem != null && selectedItem.Token != null)
                {
                    return Context.SapphireResourceService.GetHIWithDefaultAcousticsImagePath(selectedItem.Token.Value.Id, side);
                }
                else
                    return null;
            }
            else
                return null;
        }

        protected override void RefreshGraphState(Side side)
        {
            // Index zero is treated as no selection, as in GetHIImagePath; any real selection
            // switches the graph to disabled data.
            if (this.ListBoxes[side].SelectedIndex > 0)
                this.Graphs[side].audioGraph.DisplayState = Evvonex.AudioGraph.Common.DisplayState.AI_DisabledData;
            else
                this.Graphs[side].audioGraph.DisplayState = Evvonex.AudioGraph.Common.DisplayState.StaticData_NoBands;
            this.Graphs[side].Refresh();
        }

        /// <summary>
        /// Enable the presenter event handling for the views.
        /// </summary>
        private void EnableEvents()
        {
            this.cbxFamilies.SelectionChanged += cbxFamilies_SelectionChanged;
            foreach (var side in Sides.Both)
                this.ListBoxes[side].SelectionChanged += this.OnListBoxSelectionChanged;
        }

        /// <summary>
        /// Disable the presenter event handling for the views.
        /// </summary>
        private void DisableEvents()
        {
            this.cbxFamilies.SelectionChanged -= cbxFamilies_SelectionChanged;
            foreach (var side in Sides.Both)
                this.ListBoxes[side].SelectionChanged -= this.OnListBoxSelectionChanged;
        }
        #endregion OverridesEnd

        #region EventHandlers

        /// <summary>
        /// Handle a change of the selected family in the corresponding combo box.
        /// </summary>
        private void cbxFamilies_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            // Ignore events raised while the list boxes are being rebuilt under an EventLock.
            if (!EventLock.IsUnlocked)
                return;

            // Update selection fields
            if (this.Selection.Data.FamilyIndex == cbxFamilies.SelectedIndex || cbxFamilies.SelectedIndex < 0) 
                return;
            using (Log.GetIndenter("cbxFamilies_SelectionChanged()"))
            {
                int newFamilyIndex = cbxFamilies.SelectedIndex;
                this.Selection.Data.FamilyIndex = newFamilyIndex;

                // Update dynamic controls
                InitMaps();

                // Update list boxes
                RefreshListBoxesContent();
            }
            // No wizard button update needed
        }


        /// <summary>
        /// Handle a change of the selected item in a list box.
        /// </summary>
        private void OnListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!EventLock.IsUnlocked)
                return;

            ISelectOne lb = (ISelectOne)sender;
            // The side was stored in Tag during DoInitialize; a list box without that tag fails
            // this cast.
            Side side = (Side)lb.Tag;
            using (Log.GetIndenter("OnListBoxSelectionChanged(), Side='{0}', Index={1}", side, lb != null ? lb.SelectedIndex : -1))
            {
                // When this side changed, the other side's graph state is refreshed too, as it may
                // depend on the combined selection.
                if (this.UpdateSide(side))
                {
                    Side otherSide = Sides.Other(side);
                    this.RefreshGraphState(otherSide);
                }
            }
        }

        #endregion EventHandlers

        #region Main Methods

        private ISelection Selection { get { return (ISelection)Session; } }

        /// <summary>
        /// Initialize the internal maps.
        /// </summary>
        private void InitMaps()
        {
            // Both sides must be reset, because entries are read per side and a stale token would
            // survive a family change.
            _lastKnownSelectedItems[Side.Left] = null;
            _lastKnownSelectedItems[Side.Right] = null;
        }

        /// <summary>
        /// Initialize the "Families" listbox from the associated data.
        /// </summary>
        private void InitFamiliesComboBox()
        {
            foreach (var family in Selection.Data.Families)
                this.cbxFamilies.Items.AddToken(family, new Token[] { });

            // Get current index, maybe overlaid by queued index (while combo boxes have "no-event-block" attribute)
            this.cbxFamilies.SelectedIndex = Selection.Data.FamilyIndex;
        }
        
        // Perform wizard update
        private void UpdateWizardButons()
        {
            if (this.ContentChanged != null)
                this.ContentChanged(this, new System.EventArgs());
        }

        /// <summary>
        /// Refresh hearing instrument lists for the fitting process
        /// </summary>
        private void RefreshListBoxesContent()
        {
            using (Log.GetIndenter("RefreshListBoxesContent()"))
            {
                // Create a dictionary of booleans informing on which side the selected item has been modified
                Dictionary<Side, bool> dicSidesModified = new Dictionary<Side,bool>();

                // Reinitialize the content of the two list boxes
                foreach(var side in Sides.Both)
                {
                    // The lock is released before UpdateSide, so updating the side runs with
                    // events enabled while the rebuild itself raises none.
                    using (new EventLock(this))
                    {
                        // Reinitialize list items
                        this.ListBoxes[side].Items.Clear();
                        foreach (Token item in Selection.Data.HearingInstruments)
                            this.ListBoxes[side].Items.AddToken(item, new Token[] { });

                        // Reinitialize list index
                        this.ListBoxes[side].SelectedIndex = Selection.Data.GetHIIndex(side);
                    }

                    // Update the side with this new list item change
                    dicSidesModified[side] = UpdateSide(side);
                }

                foreach (var updatedSide in Sides.Both)
                {
                    // If this side has been modified with the new listbox change, but the other not, update the graph state of the other
                    Side otherSide = Sides.Other(updatedSide);
                    // Refresh the other graph only once: if both sides changed, each was already
                    // updated by UpdateSide.
                    if (dicSidesModified[updatedSide] && !dicSidesModified[otherSide])
                        this.RefreshGraphState(otherSide);
                }

            }
        }

        #endregion Main Methods
    }
}
