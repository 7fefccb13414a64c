namespace Evvonex.Mn.Controller.V01
{
    using Evvonex.Common;
    using Evvonex.Gui.BLFacade.V01;

    public sealed partial class GroupDetection
    {
        /// <summary>
        /// Asks the listeners how to start when the fitting module found in NOAH and the one
        /// chosen differ; they set the choice on the arguments.
        /// </summary>
        /// <param name="eventArgs">The <see cref="ModuleSelectionConflictEventArgs" /> instance the choice is set on.</param>
        private void OnModuleSelectionConflict(ModuleSelectionConflictEventArgs eventArgs)
        {
            if (_moduleSelectionConflictHandler != null)
            {
                _moduleSelectionConflictHandler.Invoke(this, eventArgs);
            }

            Log.DebugDump(eventArgs.ToString());
        }
    }
}
