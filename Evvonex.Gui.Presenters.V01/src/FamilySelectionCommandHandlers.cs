/*
 * Family selection command handlers that turn off the confirmation dialog on exit, leaving all
 * other behaviour to the base handlers.
 */
namespace Evvonex.Gui.Presenters.V01
{
    public class FamilySelectionCommandHandlers : CommandHandlers
    {
        public FamilySelectionCommandHandlers(Presenter owner) : base(owner)
        {
        }

        protected override bool MustDisplayConfirmationDialogOnExit
        {
            get
            {
                return false;
            }
        }
    }
}
