namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// A frame state that shows the program buttons of the fitting ("programs") beside its pages.
    /// Derived states decide whether linking and further program pages are offered.
    /// </summary>
    public abstract class FrameProgramsStatePresenter : FrameStatePresenter
    {
        /// <summary>
        /// The program buttons, bound to the view part of the same name.
        /// </summary>
        public ProgramLinkingPresenter programs;

        protected FrameProgramsStatePresenter()
        {
        }

        protected FrameProgramsStatePresenter(bool showSubNavigation)
            : base(showSubNavigation)
        {
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // Created before the pages are added by derived states, which set its options next.
            programs = PresenterProvider.CreateAndInitializePresenter<ProgramLinkingPresenter>(this, "programs");
        }

        protected override void DoDisposeManagedResources()
        {
            DisposeSafely(ref programs);

            base.DoDisposeManagedResources();
        }
    }
}
