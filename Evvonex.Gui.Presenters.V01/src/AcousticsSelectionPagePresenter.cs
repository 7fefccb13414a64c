/*
 * Builds a wizard page with left and right acoustic-selection side presenters plus a selection
 * graph. DoInitialize creates, configures and initializes both side presenters, then subscribes to
 * the four option selectors on each. Any selection change is forwarded as ContentChanged so the
 * wizard can refresh its buttons. OnActivate shows each side according to the session's available
 * sides, and disposal releases both side presenters before the base class.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using System;

    using Evvonex.Gui.BLFacade;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.Common;
    using Evvonex.Vcl.Common;

    using Side = Evvonex.Common.Side;

    public class AcousticsSelectionPagePresenter : BaseHIWithAcousticsAndGraphPagePresenter, IWizardPagePresenter
    {
        protected AcousticSelectionSidePresenter AcousticsLeft;

        protected AcousticSelectionSidePresenter AcousticsRight;

        public event EventHandler ContentChanged;

        protected override void OnActivate()
        {
            base.OnActivate();

            // This runs on every activation, so each side's visibility follows the session's
            // available sides at that moment rather than at initialization.
            UpdateHelper.UpdateVisibility(this.Session.AvailableSides, this.AcousticsLeft, Side.Left);
            UpdateHelper.UpdateVisibility(this.Session.AvailableSides, this.AcousticsRight, Side.Right);
        }

        protected override BaseResponseGraphPresenter CreateGraphPresenter(string mappingViewName)
        {
            var graph = PresenterProvider.CreatePresenter<SelectionGraphPresenter>(this, mappingViewName);
            graph.Configure(this.Session);

            // In Educational UI mode the graph is still created and configured but hidden, so this
            // override returns a non-null presenter in every mode.
            if (BLFacade.V01.Data.RuntimePreferences.UIMode == UIMode.Educational)
            {
                graph.Hide();
            }

            return graph;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            this.AcousticsLeft = PresenterProvider.CreatePresenter<AcousticSelectionSidePresenter> (this, "SelectionLeft");
            
            this.AcousticsLeft.Configure(this.Session);

            this.AcousticsRight = PresenterProvider.CreatePresenter<AcousticSelectionSidePresenter>(this, "SelectionRight");

            this.AcousticsRight.Configure(this.Session);

            // Side is assigned before Initialize is called, and the option selectors are
            // subscribed only after Initialize.
            this.AcousticsLeft.Side = Side.Left;
            this.AcousticsLeft.Initialize(Context);
            // All four option selectors on both sides feed the same handler, so a change on either
            // side raises one ContentChanged.
            this.AcousticsLeft.sel1Option1.SelectionChanged += this.UpdateWizardButtons;
            this.AcousticsLeft.sel1Option2.SelectionChanged += this.UpdateWizardButtons;
            this.AcousticsLeft.sel1Option3.SelectionChanged += this.UpdateWizardButtons;
            this.AcousticsLeft.sel1Option4.SelectionChanged += this.UpdateWizardButtons;

            this.AcousticsRight.Side = Side.Right;
            this.AcousticsRight.Initialize(Context);
            this.AcousticsRight.sel1Option1.SelectionChanged += this.UpdateWizardButtons;
            this.AcousticsRight.sel1Option2.SelectionChanged += this.UpdateWizardButtons;
            this.AcousticsRight.sel1Option3.SelectionChanged += this.UpdateWizardButtons;
            this.AcousticsRight.sel1Option4.SelectionChanged += this.UpdateWizardButtons;
        }

        protected override void DoDisposeManagedResources()
        {
            DisposeSafely(ref this.AcousticsLeft);
            DisposeSafely(ref this.AcousticsRight);

            base.DoDisposeManagedResources();
        }

        private void UpdateWizardButtons(object sender, SelectionChangedEventArgs e)
        {
            // With no subscriber nothing is raised; the original sender is passed on, but the
            // selection details are replaced by an empty EventArgs.
            if (this.ContentChanged != null)
            {
                this.ContentChanged(sender, new EventArgs());
            }
        }
    }
}
