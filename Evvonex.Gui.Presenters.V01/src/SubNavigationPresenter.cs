/*
 * Connects a sub-navigation view and its single-selection control to the other presenters. Page
 * additions and removals are passed to the view. Selection changes of the control are re-raised as
 * SelectedIndexChanged with this presenter as sender, and page changes from the frame state
 * presenter are confirmed on the view. The selection subscription lasts from DoInitialize until
 * disposal, while Configure makes the page-change subscription.
 */
using System;

namespace Evvonex.Gui.Presenters.V01
{
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;
    using Evvonex.Gui.Views.V01.Types;

    public class SubNavigationPresenter : BasePresenter
    {
        public ISelectOne selectOneController;

        internal void Configure(FrameStatePresenter frameStatePresenter)
        {
            frameStatePresenter.PageChanged += FrameStatePresenter_PageChanged;
        }

        /// <summary>
        /// Both page methods do nothing when no view is attached or the view is not a
        /// sub-navigation view.
        /// </summary>
        public void AddPage(Token textToken, Token? toolTipToken)
        {
            if (this.HasView && this.View is ISubNavigationView)
            {
                (this.View as ISubNavigationView).AddPage(textToken, toolTipToken);
            }
        }

        public void RemovePage(Token textToken)
        {
            if (this.HasView && this.View is ISubNavigationView)
            {
                (this.View as ISubNavigationView).RemovePage(textToken);
            }
        }

        #region EventRedirects

        public event EventHandler SelectedIndexChanged;

        #endregion

        public int SelectedIndex
        {
            get
            {
                // An empty list reads as index 0 rather than whatever the control reports.
                if (selectOneController.Items.Count > 0)
                {
                    return selectOneController.SelectedIndex;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Writes are dropped on an empty list and when the index is already selected, so
                // an unchanged value never reaches the control.
                if (selectOneController.Items.Count > 0 &&
                    selectOneController.SelectedIndex != value)
                {
                    selectOneController.SelectedIndex = value;
                }
            }
        }


        protected override void DoInitialize()
        {
            base.DoInitialize();
            selectOneController.SelectionChanged += this.SelectOneController_SelectionChanged;
        }

        protected override void DoDisposeManagedResources()
        {
            selectOneController.SelectionChanged -= this.SelectOneController_SelectionChanged;
            base.DoDisposeManagedResources();
        }

        private void SelectOneController_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelectedIndexChanged != null)
            {
                this.SelectedIndexChanged(this, e);
            }
        }


        /// <summary>
        /// The view is cast without a type check, so Configure may only be used when the view is a
        /// sub-navigation view.
        /// </summary>
        private void FrameStatePresenter_PageChanged(object sender, PageChangedEventArgs e)
        {
            ((ISubNavigationView)this.View).ConfirmPageChanged();
        }
    }
}
