/*
 * Binds the shared toolbar presenter to the V01 ISession: the active session is fetched from
 * Context as ISession, and Session is re-typed to match.
 */
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01;


namespace Evvonex.Gui.Presenters.V01
{
    public class BaseToolBarPresenter : Presenters.BaseToolBarPresenter
    {
        #region Overrides of Presenter

        protected override ISessionBase CreateActiveSessionClone()
        {
            return Context.GetActiveSession<ISession>();
        }

        #endregion

        protected new ISession Session
        {
            // The cast throws if base.Session holds another type; null passes through.
            get { return (ISession)base.Session; }
        }
    }
}
