// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): makes the WinForms control behind a control interface.
using System;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public static class VclControls
	{
		/// <summary>A new control for a field of this interface type, named; null for a type no control shows.</summary>
		public static Control Create(Type controlInterface, string name)
		{
			Control control =
				controlInterface == typeof(ILabel) ? new VclLabel() :
				controlInterface == typeof(ITrigger) ? new VclButton() :
				controlInterface == typeof(IText) ? new VclTextBox() :
				controlInterface == typeof(IBool) ? new VclCheckBox() :
				controlInterface == typeof(ISelectOne) ? new VclComboBox() :
				controlInterface == typeof(ISelectMany) || controlInterface == typeof(ITrigOne) ? new VclCheckedList() :
				controlInterface == typeof(IDropDownMenu) ? new VclDropDownMenu() :
				controlInterface == typeof(IPicture) ? new VclPictureBox() :
				controlInterface == typeof(IProgress) || controlInterface == typeof(IEasyFitLevelBar) ? new VclProgressBar() :
				controlInterface == typeof(IDate) ? new VclDatePicker() :
				controlInterface == typeof(IGroupBox) ? new VclGroupBox() :
				controlInterface == typeof(IChart) ? new VclChart() :
				controlInterface == typeof(IDataGrid) ? new VclDataGrid() :
				controlInterface == typeof(ISelectionGrid) ? new VclSelectionGrid() :
				controlInterface == typeof(IAudioGraph) ? new AudioGraphControl() :
				(Control)null;
			if (control != null) control.Name = name;
			// a button or check box shows its id until its presenter gives it a token (or clears it), as a token's text is its id
			if (control is VclButton || control is VclCheckBox) control.Text = name;
			return control;
		}
	}
}
