using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class HISelectionPagePresenter
    {
        /// <summary>
        /// Takes the instrument chosen in the side's list into the selection, when it differs from
        /// the one last taken, and shows its picture and graph. Returns whether the side changed.
        /// </summary>
        private bool UpdateSide(Side side)
        {
            ISelectOne listBox = ListBoxes[side];
            Token? selected = listBox.SelectedItem != null ? listBox.SelectedItem.Token : null;
            if (Equals(_lastKnownSelectedItems[side], selected))
            {
                return false;
            }

            if (listBox.SelectedIndex >= 0 && listBox.SelectedIndex != Selection.Data.GetHIIndex(side))
            {
                Selection.Data.SetHIIndex(side, listBox.SelectedIndex);
            }
            _lastKnownSelectedItems[side] = selected;
            _areSelectedHIsCompatible = Selection.Data.CanApplySelection;

            RefreshHIImage(side);
            RefreshGraphState(side);
            UpdateWizardButons();
            return true;
        }
    }
}
