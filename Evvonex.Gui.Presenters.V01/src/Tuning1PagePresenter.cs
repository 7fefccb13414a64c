using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Simple tuning page: volume, sound, own voice and MPO buttons for each side
    /// ("tuning1ControlsLeft", "tuning1ControlsRight"), or one set for both sides
    /// ("tuning1ControlsBoth") while the sides are coupled. It has no tuning grids of its own.
    /// </summary>
    public class Tuning1PagePresenter : BasePagePresenter, ITuningPagePresenter
    {
        private readonly Dictionary<Side, Tuning1ControlsPresenter> _controls = new Dictionary<Side, Tuning1ControlsPresenter>();

        /// <summary>
        /// The simple page works on the Tuning1 controls, not on a grid tuning.
        /// </summary>
        public ITuning BlTuning
        {
            get { return null; }
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            AddSides();
        }

        /// <summary>
        /// Makes the sets of the available sides that have none yet: every side at initialization, a side that joined
        /// the session since (detected again) when the visibility is updated.
        /// </summary>
        private void AddSides()
        {
            var sides = new List<Side>();
            foreach (Side side in Session.AvailableSides)
            {
                sides.Add(side);
            }
            if (Session.AvailableSides.HasBoth)
            {
                sides.Add(Side.Both);
            }

            foreach (Side side in sides)
            {
                if (_controls.ContainsKey(side))
                {
                    continue;
                }
                var controls = PresenterProvider.CreatePresenter<Tuning1ControlsPresenter>(this, "tuning1Controls" + side);
                controls.Side = side;
                controls.Initialize();
                _controls[side] = controls;
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            Session.Fitting.Slots.NodeChanged += Slots_NodeChanged;
            UpdateVisibility();
        }

        protected override void OnDeactivate()
        {
            Session.Fitting.Slots.NodeChanged -= Slots_NodeChanged;

            base.OnDeactivate();
        }

        protected override void DoDisposeManagedResources()
        {
            _controls.Values.DisposeAll();
            _controls.Clear();

            base.DoDisposeManagedResources();
        }

        public void Attach(EventHandler<CurveSelectionChangedEventArgs> tuning1SelectionChanged, EventHandler<EventArgs<Matrix<Boolean>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick)
        {
            Show();
            foreach (var controls in _controls.Values)
            {
                controls.SelectionChanged += tuning1SelectionChanged;
            }
        }

        public void Detach(EventHandler<CurveSelectionChangedEventArgs> tuning1SelectionChanged, EventHandler<EventArgs<Matrix<Boolean>>> dataGridSelectionChanged, EventHandler trigCompressionLeftClick, EventHandler trigCompressionRightClick)
        {
            foreach (var controls in _controls.Values)
            {
                controls.SelectionChanged -= tuning1SelectionChanged;
            }
        }

        private void Slots_NodeChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }

        /// <summary>
        /// Coupled sides are tuned together with the "both" set; otherwise each side the active
        /// program has gets its own set.
        /// </summary>
        private void UpdateVisibility()
        {
            AddSides();
            bool coupled = _controls.ContainsKey(Side.Both)
                && Session.Fitting.Slots.Data.SidesAreCoupled
                && Session.Fitting.Slots.Active.Data.SidesCanBeCoupled;

            foreach (var entry in _controls)
            {
                bool visible = entry.Key == Side.Both
                    ? coupled
                    : !coupled && Session.Fitting.Slots.Active.AvailableSides.Contains(entry.Key);
                if (visible)
                {
                    entry.Value.Show();
                }
                else
                {
                    entry.Value.Hide();
                }
            }
            CalculateLayout();
        }
    }
}
