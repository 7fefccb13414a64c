/*
 * Lets the user order a list of chosen lifestyle entries, up to a fixed maximum, and delete
 * entries from it. The list is shown either as a picture selector or as a text list box, and only
 * the visible one has its SelectionChanged handler attached. _selectedIndex is the shared
 * selection. The move, delete and toggle handlers use it and keep both selectors in step with it.
 * Edits go to the lifestyle data object, and its UserLifestylesChanged event redraws both
 * selectors and the button states. OnActivate attaches all handlers and OnDeactivate detaches them
 * again.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;
using System;
using System.Drawing;
using Tokens = Evvonex.Gui.Common.Tokens;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// VIEW dependencies: TabPages
    /// </summary>
    public partial class LifestyleProfileStatePresenter : PreFittingStatePresenter
    {
        #region Fields
        /// <summary>
        /// Selected entry index shared by both selectors; -1 means no selection. It is only
        /// meaningful while it is below the current entry count.
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// Entry count captured by UpdateLifestyleProfile and handed to UpdatePictureList for that
        /// redraw.
        /// </summary>
        private int _lastListCount = -1;
        #endregion

        #region Properties

        /// <summary>
        /// Two views of the same rows. Whichever has Visible set gets the SelectionChanged
        /// subscription, and BtnToggle_Click rewires it when that changes.
        /// </summary>
        public ISelectOne sel1LifestylePictures;
        public ISelectOne sel1LifestyleListBox;

        /// <summary>
        /// Click handlers are attached in OnActivate and detached in OnDeactivate.
        /// </summary>
        public ITrigger btnIncPriority;
        public ITrigger btnDecPriority;
        public ITrigger btnDelete;
        public ITrigger btnComment;
        public ITrigger btnToggle;
        #endregion

        #region Internal members

        protected override void OnActivate()
        {
            base.OnActivate();

            // Evaluates the Data property only for its getter's effect; the value is discarded.
            _ = Session.Client.Lifestyle.Data;
            Session.Client.Lifestyle.UserLifestylesChanged += Lifestyle_UserLifestylesChanged;

            btnIncPriority.Click += BtnIncPriority_Click;
            btnDecPriority.Click += BtnDecPriority_Click;
            btnDelete.Click += BtnDelete_Click;
            btnComment.Click += BtnComment_Click;
            btnToggle.Click += BtnToggle_Click;

            // Only one selector reports selection changes at a time, so _selectedIndex has a
            // single source.
            if (sel1LifestyleListBox.Visible)
            {
                sel1LifestyleListBox.SelectionChanged += Sel1LifestyleListBox_SelectionChanged;
            }
            else
            {
                sel1LifestylePictures.SelectionChanged += Sel1LifestylePictures_SelectionChanged;
            }
        }
        /// <summary>
        /// No separate dirty flag is kept; the answer comes straight from the lifestyle data's
        /// MustAskForResolution.
        /// </summary>
        public override bool HasUncommittedChanges => Session.Client.Lifestyle.Data.MustAskForResolution;
        protected override void OnDeactivate()
        {
            Session.Client.Lifestyle.UserLifestylesChanged -= Lifestyle_UserLifestylesChanged;

            btnIncPriority.Click -= BtnIncPriority_Click;
            btnDecPriority.Click -= BtnDecPriority_Click;
            btnDelete.Click -= BtnDelete_Click;
            btnComment.Click -= BtnComment_Click;
            btnToggle.Click -= BtnToggle_Click;

            // Both selectors are detached whichever one was wired, so nothing stays attached after
            // deactivation.
            sel1LifestyleListBox.SelectionChanged -= Sel1LifestyleListBox_SelectionChanged;
            sel1LifestylePictures.SelectionChanged -= Sel1LifestylePictures_SelectionChanged;

            base.OnDeactivate();
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // The tokens look swapped but match the list order: priority is index + 1, so lowering
            // the index moves an entry up the list, and raising it moves the entry down.
            btnDecPriority.Token = Tokens.BTN_LS_MOVEUP;
            btnIncPriority.Token = Tokens.BTN_LS_MOVEDOWN;
            btnDelete.Token = Tokens.BTN_LS_DELETE;
            btnComment.Token = Tokens.BTN_LS_COMMENT;
            btnToggle.Token = Tokens.BTN_LS_PICTURE;


            ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;
            // Fixes how many rows both selectors show, filled or empty.
            _maxLifestylePriority = lifestyleData.UserClsMaxCount;

            // A view that does not implement the lifestyle view interface is not configured. It
            // also gets no picture or text rows in the updates below.
            ILifestyleProfileStateView lifestyleProfileStateView = View as ILifestyleProfileStateView;
            if (lifestyleProfileStateView != null)
            {
                lifestyleProfileStateView.Configure(_maxLifestylePriority);
            }

            sel1LifestylePictures.AllowAllUp = false;
            // On first initialization this is -1, so both selectors start with nothing selected.
            sel1LifestyleListBox.SelectedIndex = sel1LifestylePictures.SelectedIndex = _selectedIndex;
            UpdateLifestyleProfile();
            // The true argument is passed to UpdateEnabled for all four buttons during
            // initialization only; later updates pass false.
            UpdateNavigationButtons(true);

            // Adds one page per category. OnPagePresenterCreated later gives each created page
            // presenter its index as CategoryIndex.
            for (int x = 0; x < lifestyleData.CategoryList.Count; x++)
            {
                AddPage<LifestyleProfilePagePresenter>(lifestyleData.CategoryList[x], false);
            }

            ActivatePage(0);

        }

        /// <summary>
        /// Rebuilds the text list with exactly _maxLifestylePriority rows. For example, with a
        /// maximum of 4 and two entries, rows read "1.  Desc—note", "2.  Desc", "3. " and "4. ". A
        /// note is appended, after the separator token's text, only when the entry has both a
        /// description and a note. The selection index is saved before Clear and restored at the
        /// end.
        /// </summary>
        private void UpdateLifestyleListBox()
        {
            int selectedIndex = sel1LifestyleListBox.SelectedIndex;
            sel1LifestyleListBox.Items.Clear();
            ILifestyleProfileStateView lifestyleProfileStateView = View as ILifestyleProfileStateView;
            if (lifestyleProfileStateView != null)
            {
                sel1LifestyleListBox.Items.Clear();
                ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;
                int currentCount = lifestyleData.UserClsIdList.Count;

                for (int i = 0; i < _maxLifestylePriority; i++)
                {
                    int priority = i + 1;
                    string prefix = string.Format("{0}. ", priority);
                    string description = "";
                    string note = "";

                    if (i < currentCount)
                    {
                        description = Token.TextOrEmptyOf(lifestyleData.GetUserClsDescription(i));
                        if (!string.IsNullOrEmpty(description))
                        {
                            note = lifestyleData.GetUserClsNote(i);
                            if (!string.IsNullOrEmpty(note))
                            {
                                Token sep = Tokens.SEPARATOR_MDASH;
                                note = sep.Text + note;
                            }
                        }
                    }
                    sel1LifestyleListBox.Items.AddToken(new Token("{0} {1}{2}", prefix, description, note));
                }
            }
            sel1LifestyleListBox.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Hands the index received here to each lifestyle page presenter as its CategoryIndex;
        /// other presenter types are left as the base created them.
        /// </summary>
        protected override void OnPagePresenterCreated(BasePagePresenter presenter, int index)
        {
            base.OnPagePresenterCreated(presenter, index);
            LifestyleProfilePagePresenter lifestylePresenter = presenter as LifestyleProfilePagePresenter;
            if (lifestylePresenter != null)
            {
                lifestylePresenter.CategoryIndex = index;
            }
        }

        #region Event Handlers
        /// <summary>
        /// Records the picture selector's index as the shared selection and re-evaluates which
        /// buttons are enabled.
        /// </summary>
        private void Sel1LifestylePictures_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ISelectOne sel1 = sender as ISelectOne;
            if (sel1 != null)
            {
                _selectedIndex = sel1.SelectedIndex;
                UpdateNavigationButtons();
            }
        }

        /// <summary>
        /// Same as the picture handler, for the text list box.
        /// </summary>
        private void Sel1LifestyleListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ISelectOne sel1 = sender as ISelectOne;
            if (sel1 != null)
            {
                _selectedIndex = sel1.SelectedIndex;
                UpdateNavigationButtons();
            }
        }

        /// <summary>
        /// Moves the selected entry one place toward the end of the list. With 3 entries, index 1
        /// becomes 2, while index 2 (last) or -1 does nothing. Both selectors then follow the entry
        /// to its new index, and the session's transaction data is reset.
        /// </summary>
        private void BtnIncPriority_Click(object sender, EventArgs e)
        {
            ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;

            if (_selectedIndex >= 0 && _selectedIndex < lifestyleData.UserClsIdList.Count - 1)
            {
                int oldIndex = _selectedIndex;
                int newIndex = oldIndex + 1;
                lifestyleData.MoveUserCls(oldIndex, newIndex);
                _selectedIndex = newIndex;

                //---------------------------------------------
                // Notice:
                // 1. In treeview the combo box view selection index is exactly equal to _selectedIndex.
                // Because a value of -1 renders no selection
                // 2. _selectedIndex is the same as the  sel1LifestylePictures.SelectedIndex
                //----------------------------------------------
                sel1LifestylePictures.SelectedIndex = sel1LifestyleListBox.SelectedIndex = _selectedIndex;
                Log.DetailedFlow("Move CLS from '{0}' to '{1}'", oldIndex, newIndex);

                Session.TransactionManager.Data.Reset();
            }
            
        }

        /// <summary>
        /// Moves the selected entry one place toward the top. With 3 entries, index 2 becomes 1,
        /// while index 0 or -1 does nothing. The steps after the move match the other priority
        /// handler.
        /// </summary>
        private void BtnDecPriority_Click(object sender, EventArgs e)
        {
            ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;

            if (_selectedIndex > 0 && _selectedIndex < lifestyleData.UserClsIdList.Count)
            {
                int oldIndex = _selectedIndex;
                int newIndex = oldIndex - 1;
                lifestyleData.MoveUserCls(oldIndex, newIndex);
                _selectedIndex = newIndex;

                //-------------------------------------------
                // Notice:
                // 1. In treeview the combo box view selection index is exactly equal to _selectedIndex.
                // Because a value of -1 renders no selection
                // 2. _selectedIndex is the same as the  sel1LifestylePictures.SelectedIndex
                //------------------------------------------

                sel1LifestylePictures.SelectedIndex = sel1LifestyleListBox.SelectedIndex = _selectedIndex;
                Log.DetailedFlow("Move CLS from '{0}' to '{1}'", oldIndex, newIndex);

                Session.TransactionManager.Data.Reset();
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            // Handlers are detached so the programmatic selection changes below don't overwrite
            // _selectedIndex; the finally block always reattaches the visible selector's handler.
            sel1LifestyleListBox.SelectionChanged -= Sel1LifestyleListBox_SelectionChanged;
            sel1LifestylePictures.SelectionChanged -= Sel1LifestylePictures_SelectionChanged;

            try
            {
                ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;
                int count = lifestyleData.UserClsIdList.Count;

                // With no valid selection, nothing is deleted, but the handlers are still
                // reattached in the finally block.
                if (_selectedIndex >= 0 && _selectedIndex < count)
                {
                    int deleteIndex = _selectedIndex;
                    // Deleting the last entry first moves the selection up one. For example, with
                    // 3 entries and index 2 selected, the selection becomes 1. With a single
                    // entry, it becomes -1.
                    if (_selectedIndex == count - 1)
                    {
                        _selectedIndex--;

                        //---------------------------------------------
                        // Notice:
                        // In treeview the combo box view selection index is exactly equal to _selectedIndex.
                        // because -1 has no effect on the treeview.
                        //----------------------------------------------
                        sel1LifestyleListBox.SelectedIndex = sel1LifestylePictures.SelectedIndex = _selectedIndex;
                    }
                    lifestyleData.DeleteUserCls(deleteIndex);

                    //--------------------------------------------
                    // Notice:
                    // Hack:  for outputlist "last deleted index" is not updated before deleted item is selected. 
                    // So, selecting it is necessary in this case. 
                    //------------------------------------------

                    if (deleteIndex != count - 1)
                    {
                        // Example: 3 entries with index 0 deleted. The list box is set to 2, then
                        // back to 0. _selectedIndex is stored again explicitly because no
                        // selection handler is attached during this.
                        int lastSelectedIndex = _selectedIndex;
                        sel1LifestyleListBox.SelectedIndex = (count - 1);
                        sel1LifestyleListBox.SelectedIndex = lastSelectedIndex;
                        _selectedIndex = lastSelectedIndex;
                    }
                    Session.TransactionManager.Data.Reset();
                }
            }
            finally
            {
                // Only the selector visible at this point is reattached, matching what OnActivate
                // does.
                if (sel1LifestyleListBox.Visible)
                {
                    sel1LifestyleListBox.SelectionChanged += Sel1LifestyleListBox_SelectionChanged;
                }
                else
                {
                    sel1LifestylePictures.SelectionChanged += Sel1LifestylePictures_SelectionChanged;
                }
            }
        }

        /// <summary>
        /// Re-syncs both selectors to _selectedIndex and rewires the selection handler to whichever
        /// selector now reports Visible; this handler only reads Visible and never sets it. Each
        /// handler is removed before it is added, so it cannot end up attached twice. The button
        /// then shows the token for the other view: the picture token while the list box is
        /// visible, the text token otherwise.
        /// </summary>
        private void BtnToggle_Click(object sender, EventArgs e)
        {
            sel1LifestyleListBox.SelectedIndex = sel1LifestylePictures.SelectedIndex = _selectedIndex;

            if (sel1LifestyleListBox.Visible)
            {
                sel1LifestylePictures.SelectionChanged -= Sel1LifestylePictures_SelectionChanged;
                sel1LifestyleListBox.SelectionChanged -= Sel1LifestyleListBox_SelectionChanged;
                sel1LifestyleListBox.SelectionChanged += Sel1LifestyleListBox_SelectionChanged;
                btnToggle.Token = Tokens.BTN_LS_PICTURE;
            }
            else
            {
                sel1LifestyleListBox.SelectionChanged -= Sel1LifestyleListBox_SelectionChanged;
                sel1LifestylePictures.SelectionChanged -= Sel1LifestylePictures_SelectionChanged;
                sel1LifestylePictures.SelectionChanged += Sel1LifestylePictures_SelectionChanged;
                btnToggle.Token = Tokens.BTN_LS_TEXT;
            }
            Log.DetailedFlow("ISelectOne Picture.Visible='{0}', ListBox.Visible='{1}'", sel1LifestylePictures.Visible, sel1LifestyleListBox.Visible);
            Session.TransactionManager.Data.Reset();
        }

        /// <summary>
        /// Raised by the lifestyle data after its user list changes. The pictures, the text list
        /// and the button states are all redrawn from the data.
        /// </summary>
        private void Lifestyle_UserLifestylesChanged(object sender, EventArgs e)
        {
            UpdateLifestyleProfile();
            UpdateNavigationButtons();
        }

        /// <summary>
        /// Captures the current count, then redraws the pictures before the text list.
        /// </summary>
        private void UpdateLifestyleProfile()
        {
            ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;
            _lastListCount = lifestyleData.UserClsIdList.Count;

            UpdatePictureList(_lastListCount, ref lifestyleData);
            UpdateLifestyleListBox();
        }

        /// <summary>
        /// The first count slots are enabled and filled with the entry's small image, description
        /// and note. The remaining slots up to the maximum are cleared and disabled so they cannot
        /// be selected. Items is indexed up to _maxLifestylePriority - 1, so the picture selector
        /// must hold at least that many items.
        /// </summary>
        private void UpdatePictureList(int count, ref ILifestyleData lifestyleData)
        {
            ILifestyleProfileStateView lifestyleProfileStateView = View as ILifestyleProfileStateView;
            if (lifestyleProfileStateView != null)
            {
                for (int i = 0; i < _maxLifestylePriority; i++)
                {
                    if (i < count)
                    {
                        sel1LifestylePictures.Items[i].Enabled = true;
                        Image smallClsImage = Context.SapphireResourceService.GetClsImageSmall(lifestyleData.UserClsIdList[i]);
                        lifestyleProfileStateView.UpdatePictureListItem(i, smallClsImage, lifestyleData.GetUserClsDescription(i), lifestyleData.GetUserClsNote(i));
                    }
                    else
                    {
                        lifestyleProfileStateView.UpdatePictureListItem(i, null, null, null);
                        sel1LifestylePictures.Items[i].Enabled = false;
                    }
                }
            }
        }

        #endregion

        #region Utilities
        /// <summary>
        /// Used by the selection and data-change handlers; only initialization passes true.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            UpdateNavigationButtons(false);
        }

        /// <summary>
        /// Example with 3 entries: index 0 enables delete, comment and move-down but not move-up;
        /// index 2 enables move-up but not move-down; -1 or an index of 3 or more disables all four
        /// buttons.
        /// </summary>
        private void UpdateNavigationButtons(bool toggleVisibleBeforeDisabling)
        {
            ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;
            int currentCount = lifestyleData.UserClsIdList.Count;
            bool validSelection = (_selectedIndex > -1 && _selectedIndex < currentCount);
            UpdateEnabled(btnDelete, validSelection, toggleVisibleBeforeDisabling);
            UpdateEnabled(btnComment, validSelection, toggleVisibleBeforeDisabling);
            UpdateEnabled(btnDecPriority, validSelection && _selectedIndex > 0, toggleVisibleBeforeDisabling);
            UpdateEnabled(btnIncPriority, validSelection && _selectedIndex < currentCount - 1, toggleVisibleBeforeDisabling);
        }
        #endregion

        /// <summary>
        /// Set once in DoInitialize from UserClsMaxCount; bounds the rows in both selectors.
        /// </summary>
        private int _maxLifestylePriority;
        #endregion
    }
}
