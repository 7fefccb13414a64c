using System.Collections.Generic;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class ProgramLinkingPresenter
    {
        /// <summary>
        /// Shows one program button per slot of the shown page, named after its program, selects
        /// the active program and offers the paging buttons where a page lies before or after.
        /// While the external REM mode is on only the active program stays enabled.
        /// </summary>
        private void ConfigureProgramButtons()
        {
            _dirty = false;

            ISlotsData data = Session.Fitting.Slots.Data;
            int pageCount = data.PageCount;
            if (!AllowMoreButtons || _shownPageIndex < 0 || _shownPageIndex >= pageCount)
            {
                _shownPageIndex = 0;
            }

            IList<SlotId> slotList = pageCount > 0 ? data.GetSlotList(_shownPageIndex) : new List<SlotId>();

            // Set from code without reaching sel1Program_SelectionChanged.
            sel1Program.SelectionChanged -= sel1Program_SelectionChanged;
            try
            {
                for (int i = 0; i < _btnPrograms.Length; i++)
                {
                    IBool button = _btnPrograms[i];
                    if (button == null)
                    {
                        continue;
                    }

                    bool shown = i < slotList.Count;
                    button.Visible = shown;
                    if (shown)
                    {
                        button.Token = Session.Fitting.Slots[slotList[i]].Data.Name;
                        button.Enabled = !_externalRemModeIsActive || slotList[i] == data.ActiveSlot;
                    }
                }
                sel1Program.SelectedIndex = ActiveSlotIndex();
            }
            finally
            {
                sel1Program.SelectionChanged += sel1Program_SelectionChanged;
            }

            btnMoreLeft.Visible = AllowMoreButtons && _shownPageIndex > 0;
            btnMoreRight.Visible = AllowMoreButtons && _shownPageIndex < pageCount - 1;
            btnMoreLeft.Enabled = btnMoreRight.Enabled = !_externalRemModeIsActive;

            UpdateLinkButton();
        }
    }
}
