/*
 * Binds the shared dialog presenter to the V01 ISession: the active session is fetched from
 * Context as ISession, and Session is re-typed to match.
 */
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01;


namespace Evvonex.Gui.Presenters.V01
{
    public class BaseDialogPresenter : Presenters.BaseDialogPresenter
    {
        #region Overrides of Presenter

        protected override ISessionBase CreateActiveSessionClone()
        {
            return Context.GetActiveSession<ISession>();
        }

        #endregion

        /// <summary>
        /// Hides base.Session rather than overriding it, so callers holding a base-class reference
        /// still get the untyped property.
        /// </summary>
        protected new ISession Session
        {
            get { return (ISession)base.Session; }
        }
    }
}
