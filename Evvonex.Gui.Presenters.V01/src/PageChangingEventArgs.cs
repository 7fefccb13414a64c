/*
 * Announces a pending page switch from the frame presenter. It names the new and old page
 * presenters and the index to be selected. Being a CancelEventArgs, it also carries Cancel for
 * handlers to set; all other values are read-only.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace Evvonex.Gui.Presenters.V01
{
    public class PageChangingEventArgs : CancelEventArgs
    {
        #region C'tor

        [DebuggerStepThrough]
        public PageChangingEventArgs(FrameStatePresenter framePresenter, BasePagePresenter newPagePresenter, BasePagePresenter oldPagePresenter, int newSelectedIndex)

        {
            FramePresenter = framePresenter;
            NewPagePresenter = newPagePresenter;
            OldPagePresenter = oldPagePresenter;
            NewSelectedIndex = newSelectedIndex;
        }

        #endregion

        public FrameStatePresenter FramePresenter { get; private set; }
        public BasePagePresenter NewPagePresenter { get; private set; }
        public BasePagePresenter OldPagePresenter { get; private set; }
        public int NewSelectedIndex { get; private set; }
    }
}
