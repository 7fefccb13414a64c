/*
 * Drives the page where the user either detects hearing-instrument groups over a programming
 * channel or picks a group and launches a fitting module. A group-detection object is built on
 * initialization and disposed on teardown. While the page is active, the detection's progress
 * events are wired straight to the view, and the view's user events are wired to this presenter's
 * handlers; deactivation undoes all of it. Detection starts from the view's button or from
 * per-channel commands, each of which sets its channel first. Once the view reports a launch as
 * handled, the selector locks, and from then on this presenter ignores detection starts and group
 * selection.
 */
using System;
using System.Collections.Generic;

using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Mn.Controller.V01;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class FamilySelectionPagePresenter : BasePagePresenter
    {
        /// <summary>
        /// Set only by LockSelector and never cleared here. Once true, the detect and
        /// group-selection handlers do nothing.
        /// </summary>
        private bool _isSelectorLocked = false;
        /// <summary>
        /// The handlers below use this without a null check. They are subscribed or registered only
        /// from OnActivate, and only when it is non-null.
        /// </summary>
        private IGroupDetection _groupDetection;
        public FamilySelectionStatePresenter ParentStatePresenter { get; set; }

        public bool IsSelectorLocked
        {
            get { return _isSelectorLocked; }
        }

        /// <summary>
        /// Base disposal runs first. The detection is then disposed and set to null, so a second
        /// call skips it.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            base.DoDisposeManagedResources();

            if (_groupDetection != null)
            {
                _groupDetection.Dispose();
                _groupDetection = null;
            }
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // The builder receives the session's fitting module navigator and this presenter.
            _groupDetection = GroupDetectionBuilder.CreateGroupDetection(Session.FittingModuleNavigator, this);
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Nothing is subscribed without both a detection object and a view, and the
            // detect-button update is then not scheduled either.
            if (_groupDetection != null && HasView)
            {
                IFamilySelectionPageView view = (IFamilySelectionPageView)View;
                // Detection events go straight to the view's handlers, so progress, conflicts,
                // completion and abort are shown without passing through this presenter.
                _groupDetection.DetectionStarted += view.GroupDetection_DetectionStarted;
                _groupDetection.DetectionProgress += view.GroupDetection_DetectionProgress;
                _groupDetection.ResolveConflict += view.GroupDetection_ResolveConflict;
                _groupDetection.DetectionCompleted += view.GroupDetection_DetectionCompleted;
                _groupDetection.DetectionAborted += view.GroupDetection_DetectionAborted;

                // These subscriptions must mirror the removals in OnDeactivate. Otherwise a second
                // activation would attach each handler twice.
                view.DetectClicked += OnBtnDetectHIClick;
                view.InfoSelectionChanged += OnBtnInfoSelectionChanged;
                view.StartFittingModule += OnStartFittingModule;
                view.HiGroupSelectionChanged += OnHiGroupSelectionChanged;
                view.HiOtherSelectionChanged += OnHiOtherSelectionChanged;
                view.UseEasyFitChanged += OnUseEasyFitChanged;
                view.CancelDetection += OnCancelDetection;

                ((VclContext)Context).RunWhenIdle(UpdateDetectButton);
            }
        }

        /// <summary>
        /// Registers one command per programming channel, then makes visible only those whose
        /// channel the detection reports as available. It also tells the view whether to offer a
        /// choice of channel. Example: with HiPro and NoahLink available, those two commands are
        /// shown, the other four are hidden, and the view receives true because 2 &gt; 1.
        /// </summary>
        private void UpdateDetectButton()
        {
            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.DetectionHiPro, CommandHandler_DetectionHiPro);
            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.DetectionNoahLink, CommandHandler_DetectionNoahLink);
            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.DetectionNoahLinkOrNearComWired, CommandHandler_DetectionNoahLinkOrNearComWired);
            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.DetectionNearComWireless, CommandHandler_DetectionNearComWireless);
            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.DetectionExpressLink, CommandHandler_DetectionExpressLink);
            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.DetectionConnectLink, CommandHandler_DetectionConnectLink);

            if (_groupDetection != null)
            {
                // The channel list is read once and used both for every command's visibility and
                // for the count passed to the view.
                IList<ProgrammingChannel> availableProgrammingChannels = _groupDetection.AvailableProgrammingChannels;

                //hide all unavailable commands.
                ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.DetectionHiPro.ToString()).Visible = availableProgrammingChannels.Contains(ProgrammingChannel.HiPro);
                ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.DetectionNoahLink.ToString()).Visible = availableProgrammingChannels.Contains(ProgrammingChannel.NoahLink);
                ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.DetectionNoahLinkOrNearComWired.ToString()).Visible = availableProgrammingChannels.Contains(ProgrammingChannel.NoahLinkOrNearComWired);
                ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.DetectionNearComWireless.ToString()).Visible = availableProgrammingChannels.Contains(ProgrammingChannel.NearComWireless);
                ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.DetectionExpressLink.ToString()).Visible = availableProgrammingChannels.Contains(ProgrammingChannel.ExpressLink);
                ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.DetectionConnectLink.ToString()).Visible = availableProgrammingChannels.Contains(ProgrammingChannel.ConnectLink);

                ((IFamilySelectionPageView)View).UpdateDetectButton(availableProgrammingChannels.Count > 1, _groupDetection.SelectedProgrammingChannelName);
            }
        }

        /// <summary>
        /// Each command handler sets its channel and then goes through the same path as the detect
        /// button. That path replaces the channel with the view's selection whenever the view has
        /// one.
        /// </summary>
        private void CommandHandler_DetectionHiPro(SimpleAction action)
        {
            _groupDetection.SelectedProgrammingChannel = ProgrammingChannel.HiPro;
            OnBtnDetectHIClick(null, EventArgs.Empty);
        }

        private void CommandHandler_DetectionNoahLink(SimpleAction action)
        {
            _groupDetection.SelectedProgrammingChannel = ProgrammingChannel.NoahLink;
            OnBtnDetectHIClick(null, EventArgs.Empty);
        }

        private void CommandHandler_DetectionNoahLinkOrNearComWired(SimpleAction action)
        {
            _groupDetection.SelectedProgrammingChannel = ProgrammingChannel.NoahLinkOrNearComWired;
            OnBtnDetectHIClick(null, EventArgs.Empty);
        }

        private void CommandHandler_DetectionNearComWireless(SimpleAction action)
        {
            _groupDetection.SelectedProgrammingChannel = ProgrammingChannel.NearComWireless;
            OnBtnDetectHIClick(null, EventArgs.Empty);
        }

        private void CommandHandler_DetectionExpressLink(SimpleAction action)
        {
            _groupDetection.SelectedProgrammingChannel = ProgrammingChannel.ExpressLink;
            OnBtnDetectHIClick(null, EventArgs.Empty);
        }

        private void CommandHandler_DetectionConnectLink(SimpleAction action)
        {
            _groupDetection.SelectedProgrammingChannel = ProgrammingChannel.ConnectLink;
            OnBtnDetectHIClick(null, EventArgs.Empty);
        }

        /// <summary>
        /// Removes exactly what OnActivate attached, before the base deactivation runs.
        /// </summary>
        protected override void OnDeactivate()
        {
            if (_groupDetection != null && HasView)
            {
                IFamilySelectionPageView view = (IFamilySelectionPageView)View;
                _groupDetection.DetectionStarted -= view.GroupDetection_DetectionStarted;
                _groupDetection.DetectionProgress -= view.GroupDetection_DetectionProgress;
                _groupDetection.ResolveConflict -= view.GroupDetection_ResolveConflict;
                _groupDetection.DetectionCompleted -= view.GroupDetection_DetectionCompleted;
                _groupDetection.DetectionAborted -= view.GroupDetection_DetectionAborted;

                view.HiOtherSelectionChanged -= OnHiOtherSelectionChanged;
                view.HiGroupSelectionChanged -= OnHiGroupSelectionChanged;
                view.StartFittingModule -= OnStartFittingModule;
                view.InfoSelectionChanged -= OnBtnInfoSelectionChanged;
                view.DetectClicked -= OnBtnDetectHIClick;
                view.UseEasyFitChanged -= OnUseEasyFitChanged;
                view.CancelDetection -= OnCancelDetection;
            }

            base.OnDeactivate();
        }

        /// <summary>
        /// Passed straight to the detection, with no lock or progress check.
        /// </summary>
        private void OnCancelDetection(object sender, EventArgs e)
        {
            _groupDetection.CancelDetection();
        }

        private void OnBtnDetectHIClick(object sender, EventArgs e)
        {
            // Ignored while the selector is locked or a detection is running, so repeated clicks
            // do not start overlapping runs.
            if (!IsSelectorLocked && !_groupDetection.DetectionIsInProgress)
            {
                IFamilySelectionPageView view = View as IFamilySelectionPageView;

                if (view != null)
                {
                    //Selected programming port is sometimes null when detection starts form outside this view.
                    ProgrammingChannel? selectedProgrammingChannel = view.SelectedProgramingChannel;
                    // When the view has no selection, the channel already held by the detection is
                    // kept, for example one set by a command handler.
                    if (selectedProgrammingChannel != null)
                    {
                        _groupDetection.SelectedProgrammingChannel = view.SelectedProgramingChannel.Value;
                    }
                }

                // Also runs when no view is attached, using whatever channel the detection holds.
                _groupDetection.StartDetection();
            }
        }

        private void OnBtnInfoSelectionChanged(object sender, VisibleEventArgs e)
        {
            // The view's info toggle controls whether the detection shows tooltips.
            _groupDetection.ShowTooltips = e.Visible;
        }

        /// <summary>
        /// Records the chosen group and launches its fitting module with handled left false.
        /// Selecting a group therefore never locks the selector.
        /// </summary>
        private void OnHiGroupSelectionChanged(object sender, GroupSelectionEventArgs e)
        {
            if (!IsSelectorLocked && !_groupDetection.DetectionIsInProgress)
            {
                _groupDetection.SetSelectedGroup(e.HiGroup);
                StartFittingModule(e.HiGroup.FittingModule);
            }
        }

        /// <summary>
        /// Handles a selection from the view's other list exactly like a group selection.
        /// </summary>
        private void OnHiOtherSelectionChanged(object sender, GroupSelectionEventArgs e)
        {
            if (!IsSelectorLocked && !_groupDetection.DetectionIsInProgress)
            {
                _groupDetection.SetSelectedGroup(e.HiGroup);
                StartFittingModule(e.HiGroup.FittingModule);
            }
        }

        private void OnUseEasyFitChanged(object sender, SelectedEventArgs e)
        {
            _groupDetection.UseEasyFit = e.Selected;
        }

        /// <summary>
        /// This is the only path that passes the view's Handled flag, so only a launch the view
        /// reports as handled can lock the selector.
        /// </summary>
        private void OnStartFittingModule(object sender, StartFittingModuleEventArgs eventArgs)
        {
            StartFittingModule(eventArgs.FittingModule, eventArgs.Handled);
        }

        /// <summary>
        /// EasyFit and DSL each launch an FMI command; any other module launches nothing. While a
        /// detection is running, the whole method does nothing, including the lock.
        /// </summary>
        private void StartFittingModule(FittingModule fittingModule, bool handled=false) 
        {
            if (!_groupDetection.DetectionIsInProgress)
            {
                switch (fittingModule)
                {
                    case FittingModule.EasyFit:
                        FmiHelpers.LaunchFmiCommand(FmiHelpers.FmiCommand.DifiCommandRunEasyFit);
                        break;
                    case FittingModule.Dsl:
                        FmiHelpers.LaunchFmiCommand(FmiHelpers.FmiCommand.DifiCommandRunDslApplication);
                        break;
                }

                //For EF and DSL, we want to lock the selector after being launched
                //Launch via double-click could fail, so we only want to lock when the launch is successful
                if (handled)
                {
                    LockSelector();
                }
            }
        }

        /// <summary>
        /// One-way: nothing in this class resets the lock.
        /// </summary>
        private void LockSelector()
        {
            _isSelectorLocked = true;
        }
    }
}
