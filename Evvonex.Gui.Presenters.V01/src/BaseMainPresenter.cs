/*
 * Abstract V01 main presenter that fetches the active session as ISession and exposes Session with
 * that type. Concrete main presenters derive from it.
 */
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01;


namespace Evvonex.Gui.Presenters.V01
{
    public abstract class BaseMainPresenter : Presenters.BaseMainPresenter
    {
        #region Overrides of Presenter

        protected override ISessionBase CreateActiveSessionClone()
        {
            return Context.GetActiveSession<ISession>();
        }

        #endregion

        protected new ISession Session
        {
            // The cast throws if base.Session is not an ISession; null passes through.
            get { return (ISession)base.Session; }
        }
    }
}
