namespace Evvonex.Mn.Controller.V01
{
    using Evvonex.Common;

    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.Presenters;

    /// <summary>
    /// Build for instances of <see cref="IGroupDetection"/>
    /// </summary>
    public static class GroupDetectionBuilder
    {
        /// <summary>
        /// Creates a AuthorModel ParameterSet detection instance.
        /// </summary>
        /// <param name="fittingModuleNavigator">The fitting module navigator.</param>
        /// <param name="presenter">The presenter.</param>
        /// <returns>a new <see cref="IGroupDetection"/></returns>
        public static IGroupDetection CreateGroupDetection(IFittingModuleNavigator fittingModuleNavigator, Presenter presenter)
        {
            // The scope measures only the construction of the detection object and ends before the
            // caller uses it.
            using (Performance.GetScope("GroupDetectionBuilder: Created ModuleNavigator and GroupDetection."))
            {
                // The new instance takes over the navigator and disposes it when it is disposed
                // itself, so the caller should not dispose the navigator separately.
                return new GroupDetection(fittingModuleNavigator, presenter);
            }
        }

        /// <summary>
        /// Performs cleanup on the class to shutdown gently.
        /// </summary>
        public static void Shutdown()
        {
        }
    }
}
