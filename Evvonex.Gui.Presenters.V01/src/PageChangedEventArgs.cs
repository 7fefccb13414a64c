/*
 * Reports a completed page switch, passing both the newly shown page presenter and the previous
 * one. Either property can be reassigned by handlers.
 */
using System;
using System.Diagnostics;

namespace Evvonex.Gui.Presenters.V01
{
    public class PageChangedEventArgs : EventArgs
    {
        #region C'tor

        [DebuggerStepThrough]
        public PageChangedEventArgs(BasePagePresenter newPagePresenter, BasePagePresenter oldPagePresenter)
        {
            NewPagePresenter = newPagePresenter;
            OldPagePresenter = oldPagePresenter;
        }

        #endregion

        public BasePagePresenter NewPagePresenter { get; set; }

        public BasePagePresenter OldPagePresenter { get; set; }
    }
}
