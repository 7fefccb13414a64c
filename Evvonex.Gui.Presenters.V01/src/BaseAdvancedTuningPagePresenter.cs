using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Base class for advance tuning pages.
    /// </summary>
    public abstract class BaseAdvancedTuningPagePresenter : BasePagePresenter
    {
        // ReSharper disable InconsistentNaming
        // ReSharper disable UnassignedField.Global
        // ReSharper disable once WarnOnCanBecameReadOnly
        /// <summary>
        /// Demonstration mode trigger.
        /// </summary>
        public ITrigger trigDemonstrationMode;

        /// <summary>
        /// Tuning controls presenter which is shared by multiple tuning pages.
        /// </summary>
        public TuningControlsPresenter tuningControls;

        /// <summary>
        /// Dictionary of mpo grid presenters for both sides.
        /// </summary>
        public Dictionary<Side, MpoGridPresenter> MpoGrid { get; private set; }

        /// <summary>
        /// Dictionary of tuning grid presenters for both sides.
        /// </summary>
        public Dictionary<Side, TuningGridPresenter> TuningGrid { get; private set; }

        /// <summary>
        /// Dictionary of soft noise management presenters for both sides.
        /// </summary>
        public Dictionary<Side, SoftNoiseManagementPresenter> SoftNoiseManagement { get; private set; }

        // ReSharper restore InconsistentNaming
        // ReSharper restore UnassignedField.Global

        protected ISession BlSession
        {
            get { return Session; }
        }

        /// <summary>
        /// Tuning object from BL layer which belongs to BaseAdvancedTuningPage.
        /// </summary>
        public abstract ITuning BlTuning { get; }

        private ITuning _tuning;
        private IAudibleSlot _audibleSlot;

        /// <summary>
        /// Constructor of presenter base class
        /// for tuning pages.
        /// </summary>
        protected BaseAdvancedTuningPagePresenter()
        {
            // Both sides are pre-seeded with null so indexing by either side never throws; only
            // sides in Session.AvailableSides get a presenter in DoInitialize, so every caller
            // must null-check.
            MpoGrid = new Dictionary<Side, MpoGridPresenter> {
                { Side.Left, null },
                { Side.Right, null }
            };
            TuningGrid = new Dictionary<Side, TuningGridPresenter> {
                { Side.Left, null },
                { Side.Right, null }
            };
            SoftNoiseManagement = new Dictionary<Side, SoftNoiseManagementPresenter> {
                { Side.Left, null },
                { Side.Right, null }
            };
        }

        /// <summary>
        /// Enables / Disables the side for showing the compression ratio values instead of mpo values.
        /// </summary>
        /// <param name="side">either left or right side</param>
        /// <param name="visible">true to show the compression ratio values</param>
        public void SetCompressionRatioVisible(Side side, bool visible)
        {
            // Side.None has no dictionary entry and would throw on the lookups below.
            if (side == Side.None)
            {
                return;
            }
            if (TuningGrid[side] != null && TuningGrid[side].dataGrid != null)
            {
                TuningGrid[side].dataGrid.CompressionRatioVisible = visible;
            }
            // Deselect entries in the corresponding MpoGrid
            if (visible)
            {
                // _tuning is only set in DoInitialize, so this call requires the page to be
                // initialized first.
                _tuning[side].MpoGrid.Data.Selection = null;
            }
            UpdateVisibility(side);
            CalculateLayout();
        }

        /// <summary>
        /// Updates the visibility of all tuning and mpo grids, and the sides of the up and down buttons.
        /// </summary>
        public void UpdateVisibility()
        {
            AddSides();
            tuningControls.UpdateSides();
            UpdateVisibility(Side.Left);
            UpdateVisibility(Side.Right);
        }

        /// <summary>
        /// See base class.
        /// Shared among all tuning pages.
        /// </summary>
        protected override void DoInitialize()
        {
            if (IsInitialized)
            {
                return;
            }
            base.DoInitialize();
            ApplicationStrings.LanguageChanged += ApplicationStrings_LanguageChanged;
            _tuning = BlTuning;

            TuningType tuningType = _tuning.Data.TuningType;
            AddSides();

            tuningControls = PresenterProvider.CreatePresenter<TuningControlsPresenter>(this, "tuningControls");
            tuningControls.TuningType = tuningType;

            // tuningControls is initialized only after the grids are configured, and handlers are
            // attached last so no event reaches a half-built page.
            tuningControls.Initialize();
            tuningControls.CompressionRatioVisibleChanged += compressionRatioVisibleChanged;
            _audibleSlot = Session.Fitting.Slots.Audible;
            _audibleSlot.NodeChanged += audibleSlot_NodeChanged;
            trigDemonstrationMode.Click += trigDemonstrationMode_Click;
        }

        /// <summary>
        /// Makes the grids of the available sides that have none yet: every side at initialization, a side that joined
        /// the session since (detected again) when the visibility is updated.
        /// </summary>
        private void AddSides()
        {
            TuningType tuningType = _tuning.Data.TuningType;
            // The frequency count comes from the Record slot's response grid selection for either
            // available side, so both sides and both grid kinds get the same column count.
            ISlot convergenceSlot = Session.Fitting.Slots[SlotId.Record];
            ITuningSide convergenceTuningSide = convergenceSlot[tuningType][Session.AvailableSides.GetEither()];
            int requestedFrequencies = convergenceTuningSide.ResponseGrid.Data.Selection.ColCount;
            // Grid presenters are created for available sides only; the entries for a missing side
            // stay null.
            foreach (Side side in Session.AvailableSides)
            {
                if (TuningGrid[side] != null)
                {
                    continue;
                }
                MpoGrid[side] = PresenterProvider.CreatePresenter<MpoGridPresenter>(this, "mpoGrid" + side);
                TuningGrid[side] = PresenterProvider.CreatePresenter<TuningGridPresenter>(this, "tuningGrid" + side);
                SoftNoiseManagement[side] = PresenterProvider.CreatePresenter<SoftNoiseManagementPresenter>(this, "softNoiseManagement" + side);
                SoftNoiseManagement[side].Configure(side);
                SoftNoiseManagement[side].Initialize();

                var blTuningSide = BlTuning[side];
                ConfigureGrid(side, MpoGrid[side], tuningType, blTuningSide.MpoGrid, requestedFrequencies);
                ConfigureGrid(side, TuningGrid[side], tuningType, blTuningSide.ResponseGrid, requestedFrequencies);
            }
        }

        private void ConfigureGrid(Side side, BaseGridPresenter baseGridPresenter, TuningType tuningType, ITuningGrid blFacadeTuningGrid, int frequencyCount)
        {
            baseGridPresenter.Configure(side, tuningType, blFacadeTuningGrid, frequencyCount);
            baseGridPresenter.Initialize();
        }

        /// <summary>
        /// See base class.
        /// Shared among all tuning pages.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            UpdateVisibility();
            // Called directly with a null sender so the demonstration trigger reflects the current
            // audible slot each time the page becomes active, not only after a change.
            audibleSlot_NodeChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// See base class.
        /// Shared among all tuning pages.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            ApplicationStrings.LanguageChanged -= ApplicationStrings_LanguageChanged;
            // Entries for unavailable sides are still null, so disposal over all dictionary values
            // has to tolerate null presenters.
            SoftNoiseManagement.Values.DisposeAll();
            MpoGrid.Values.DisposeAll();
            TuningGrid.Values.DisposeAll();
            tuningControls.DisposeSafely();
            base.DoDisposeManagedResources();
        }

        /// <summary>
        /// Shows, attachs eventhandlers and updates all Tuning controls which belong to the BaseAdvancedTuningPagePresenter.
        /// </summary>
        /// <param name="dataGridSelectionChanged">TuningGrid and MpoGrid Presenter are using this eventhandler.</param>
        /// <param name="trigCompressionLeftClick">Eventhandler of the tuningControlsPresenter trigCompressionLeft</param>
        /// <param name="trigCompressionRightClick">Eventhandler of the tuningControlsPresenter trigCompressionRight</param>
        protected void Attach(EventHandler<EventArgs<Matrix<bool>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick)
        {
            // Every page starts attached in MPO view, so any compression ratio view from a
            // previous attach is reset.
            foreach (Side side in Session.AvailableSides)
            {
                SetCompressionRatioVisible(side, false);
            }
            Show();
            foreach (Side side in Sides.Both)
            {
                // This checks the active slot's sides rather than the session's, so a side that
                // exists in the session but not in the active slot keeps its grids hidden and
                // unsubscribed.
                bool sideIsAvailable = Session.Fitting.Slots.Active.AvailableSides.Contains(side);
                if (sideIsAvailable && TuningGrid[side] != null && TuningGrid[side].dataGrid != null)
                {
                    TuningGrid[side].dataGrid.SelectionChanged += dataGridSelectionChanged;
                    // MpoGrid[side] is not null-checked; it is assumed to exist whenever
                    // TuningGrid[side] does, since both are created together.
                    MpoGrid[side].dataGrid.SelectionChanged += dataGridSelectionChanged;
                    TuningGrid[side].dataGrid.Visible = true;
                    MpoGrid[side].dataGrid.Visible = true;
                }
            }
            tuningControls.trigCompressionLeft.Click += trigCompressionLeftClick;
            tuningControls.trigCompressionRight.Click += trigCompressionRightClick;
            tuningControls.SetUndoableActionTokens(AmplificationStatePresenter.GridType.UNDEFINED);
        }

        /// <summary>
        /// Detaches the eventhandlers of the tuning grids, mpo grids and tuning controls
        /// which belong to the BaseAdvancedTuningPagePresenter.
        /// </summary>
        /// <param name="dataGridSelectionChanged">TuningGrid and MpoGrid Presenter are using this eventhandler.</param>
        /// <param name="trigCompressionLeftClick">Eventhandler of the tuningControlsPresenter trigCompressionLeft</param>
        /// <param name="trigCompressionRightClick">Eventhandler of the tuningControlsPresenter trigCompressionRight</param>
        protected void Detach(EventHandler<EventArgs<Matrix<bool>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick)
        {
            // Detach goes over the session's sides, a superset of those Attach subscribed;
            // removing a handler that was never added has no effect.
            foreach (Side currentSide in Session.AvailableSides)
            {
                if (TuningGrid[currentSide] != null && TuningGrid[currentSide].dataGrid != null)
                {
                    TuningGrid[currentSide].dataGrid.SelectionChanged -= dataGridSelectionChanged;
                    MpoGrid[currentSide].dataGrid.SelectionChanged -= dataGridSelectionChanged;
                }
            }
            tuningControls.trigCompressionLeft.Click -= trigCompressionLeftClick;
            tuningControls.trigCompressionRight.Click -= trigCompressionRightClick;
        }

        private void audibleSlot_NodeChanged(object sender, EventArgs e)
        {
            // Enabled is only updated while the trigger is visible; a hidden trigger keeps its
            // last Enabled value.
            trigDemonstrationMode.Visible = _audibleSlot.Data.HasDemonstrationMode;
            if (trigDemonstrationMode.Visible)
            {
                trigDemonstrationMode.Enabled = _audibleSlot.Data.CanStartDemonstrationMode;
            }
        }

        private void trigDemonstrationMode_Click(object sender, EventArgs e)
        {
            // The wizard is disposed when this block exits, so Show has to return only after the
            // dialog has closed.
            using (SoundGateDemoWizardPresenter dialog = PresenterProvider.CreateAndInitializePresenter<SoundGateDemoWizardPresenter>("SoundGateDemoWizardPresenter", MainPresenter))
            {
                dialog.Show();
            }
        }

        private void compressionRatioVisibleChanged(object sender, EventArgs e)
        {
            Side side;
            // Any sender other than the left trigger is treated as the right side.
            if (sender == tuningControls.trigCompressionLeft)
            {
                side = Side.Left;
            }
            else
            {
                side = Side.Right;
            }
            SetCompressionRatioVisible(side, !TuningGrid[side].dataGrid.CompressionRatioVisible);
            // Binaural enabled
            if (Session.Fitting.Slots.Data.GetSidesAreReallyCoupled(Session.Fitting.Slots.Active.Data.SlotId))
            {
                SetCompressionRatioVisible(Sides.Other(side), TuningGrid[side].dataGrid.CompressionRatioVisible);
            }
        }

        private Token GetCompressionToken(Side side)
        {
            // The button shows the view it will switch to: CR while MPO values are shown, MPO
            // while compression ratios are shown.
            if (!TuningGrid[side].dataGrid.CompressionRatioVisible)
            {
                return Tokens.BTN_CR;
            }
            return Tokens.BTN_MPO;
        }

        private void ApplicationStrings_LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            // Button tokens are set again so their text follows the new language.
            UpdateVisibility();
        }

        /// <summary>
        /// Updates the visibility of tuning and/or mpo grids depending on the availability of the given side
        /// and on whether its compression ratio values are visible.
        /// </summary>
        /// <param name="side">either left or right side</param>
        private void UpdateVisibility(Side side)
        {
            // Availability is taken from the active slot, so switching slots can hide a side's
            // grids even though its presenters still exist.
            if (Session.Fitting.Slots.Active.AvailableSides.Contains(side))
            {
                if (tuningControls != null
                    && tuningControls.TrigCompression[side] != null
                    && TuningGrid[side] != null
                    && TuningGrid[side].dataGrid != null)
                {
                    tuningControls.TrigCompression[side].Token = GetCompressionToken(side);
                }

                if (TuningGrid[side] != null
                    && TuningGrid[side].dataGrid != null
                    && MpoGrid[side] != null)
                {
                    // Compression ratios are drawn in the tuning grid, so the MPO grid is hidden
                    // while they are shown.
                    if (TuningGrid[side].dataGrid.CompressionRatioVisible)
                    {
                        MpoGrid[side].Hide();
                    }
                    else
                    {
                        MpoGrid[side].Show();
                    }
                }
                if (TuningGrid[side] != null)
                {
                    TuningGrid[side].Show();
                }
            }
            else
            {
                if (MpoGrid[side] != null)
                {
                    MpoGrid[side].Hide();
                }
                if (TuningGrid[side] != null)
                {
                    TuningGrid[side].Hide();
                }
            }
        }
    }
}
