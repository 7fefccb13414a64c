using Evvonex.Gui.Common;
using static Evvonex.Gui.Common.Constants;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class PrefittingCommandHandlers
    {
        /// <summary>
        /// Starts the fitting anew (StartOrReinitializeFitting) once the user has confirmed it.
        /// </summary>
        private void CommandHandler_ReinitializeFittingWithConfirmation(SimpleAction action)
        {
            if (!AskYesNo(Tokens.DLT_WARNING, Tokens.FromId("MSG_REINITIALIZE_FITTING")) ||
                !Context.ActionManager.GetCommand<SimpleCommand>(Commands.StartOrReinitializeFitting.ToString()).Execute())
            {
                action.Cancel();
            }
        }

        /// <summary>
        /// Leaves the fitting for the family selection once the user has confirmed it.
        /// </summary>
        private void CommandHandler_ActivateFamilySelectionWithConfirmation(SimpleAction action)
        {
            if (!AskYesNo(Tokens.DLT_WARNING, Tokens.FromId("MSG_ACTIVATE_FAMILY_SELECTION")) ||
                !Context.ActionManager.GetCommand<SimpleCommand>(Commands.FamilySelectionStateMachine.ToString()).Execute())
            {
                action.Cancel();
            }
        }
    }
}
