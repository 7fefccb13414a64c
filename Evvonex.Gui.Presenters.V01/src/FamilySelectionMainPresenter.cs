using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Mn.Controller.V01;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// The open fit main presenter for the selection of hearing instrument family
    /// </summary>
    public class FamilySelectionMainPresenter : MainPresenter
    {
        private IGroupDetection _groupDetection;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // We are currently in progress of create a new session,
            // but a session might still exist - discard it.
            DiscardSession();

        }

        protected override BaseCommandHandlers CreateCommandHandlersInstance()
        {
            return new FamilySelectionCommandHandlers(this);
        }

        public override bool HasNeedForMainView
        {
            get
            {
                // This getter has side effects: it may show a dialog and start another module.
                NoProgrammingDeviceDialogPresenter.ShowIfNeeded(this);

                // We are in init (application start) so it actually means it can go to fittingmodulenavigator
                _groupDetection = GroupDetectionBuilder.CreateGroupDetection(Session.FittingModuleNavigator, this);

                // For the prefitting and client modules another module is launched and no main
                // view is needed; any other result keeps the main view.
                if (_groupDetection.StartFittingModule())
                {
                    switch (_groupDetection.FittingModule)
                    {
                        case FittingModule.Prefitting:
                            FmiHelpers.LaunchFmiCommand(FmiHelpers.FmiCommand.StartPrefittingModule);
                            return false;
                        case FittingModule.Client:
                            FmiHelpers.LaunchFmiCommand(FmiHelpers.FmiCommand.StartClientModule);
                            return false;
                    }
                }
                return true;
            }
        }
    }
}
