/*
 * Creates a side presenter for each of left and right that the session offers, plus a controls
 * presenter. It keeps a side-to-presenter map that holds both keys, with null where a side is
 * absent. While active, it listens for slot changes and shows or hides each side presenter
 * according to the sides of the active slot.
 */
#region using

using System.Collections.Generic;
using Evvonex.Common;

using Evvonex.Gui.Presenters;

#endregion using

namespace Evvonex.Gui.Presenters.V01
{
    public class FeedbackManagerPagePresenter : BasePagePresenter
    {
        /// <summary>
        /// Both keys are always added, so lookups in UpdateVisibility never miss. A null value
        /// marks a side the session lacks.
        /// </summary>
        private readonly Dictionary<Side, FeedbackManagerSidePresenter> _feedback = new Dictionary<Side, FeedbackManagerSidePresenter>();
        public FeedbackManagerSidePresenter FeedbackLeft;
        public FeedbackManagerSidePresenter FeedbackRight;
        public FeedbackManagerControlsPresenter FeedbackControls;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            if (Session.AvailableSides.Contains(Side.Left))
            {
                FeedbackLeft = PresenterProvider.CreatePresenter<FeedbackManagerSidePresenter>(this, "FeedbackLeft");
                _feedback.Add(Side.Left, FeedbackLeft);
            }
            else
            {
                _feedback.Add(Side.Left, null);
            }

            if (Session.AvailableSides.Contains(Side.Right))
            {
                FeedbackRight = PresenterProvider.CreatePresenter<FeedbackManagerSidePresenter>(this, "FeedbackRight");
                _feedback.Add(Side.Right, FeedbackRight);
            }
            else
            {
                _feedback.Add(Side.Right, null);
            }

            FeedbackControls = PresenterProvider.CreatePresenter<FeedbackManagerControlsPresenter>(this, "FeedbackControls");

            // Only sides in the session's list are touched. For left and right these are exactly
            // the sides given a presenter above. Side is assigned before Initialize runs.
            foreach (Side side in Session.AvailableSides)
            {
                _feedback[side].Side = side;
                _feedback[side].Initialize();
            }

            // The controls presenter is initialized after the side presenters.
            FeedbackControls.Initialize();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            Session.Fitting.Slots.NodeChanged += Slots_NodeChanged;

            // Visibility is also applied on activation, since slot changes made while inactive
            // were not observed.
            UpdateVisibility();
        }

        protected override void OnDeactivate()
        {
            Session.Fitting.Slots.NodeChanged -= Slots_NodeChanged;

            base.OnDeactivate();
        }

        protected override void DoDisposeManagedResources()
        {
           DisposeSafely(ref FeedbackLeft);
           DisposeSafely(ref FeedbackRight);
           DisposeSafely(ref FeedbackControls);

            base.DoDisposeManagedResources();
        }

        private void Slots_NodeChanged(object sender, System.EventArgs e)
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            UpdateVisibility(Side.Left); 
            UpdateVisibility(Side.Right);
        }

        /// <summary>
        /// Sides without a presenter are skipped. Example: a session with both sides whose active
        /// slot offers only left shows the left presenter and hides the right one.
        /// </summary>
        private void UpdateVisibility(Side side)
        {
            if (_feedback[side] != null)
            {
                if (Session.Fitting.Slots.Active.AvailableSides.Contains(side))
                {
                    _feedback[side].Show();
                }
                else
                {
                    _feedback[side].Hide();
                }
            }
        }
    }
}
