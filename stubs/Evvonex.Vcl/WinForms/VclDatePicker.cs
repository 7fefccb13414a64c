// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a DateTimePicker behind IDate (unchecked: no date).
using System;
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclDatePicker : DateTimePicker, IDate
	{
		public VclDatePicker() { ShowCheckBox = true; Format = DateTimePickerFormat.Short; }
		public string Id => Name;
		public new DateTime? Value
		{
			get { return Checked ? base.Value : (DateTime?)null; }
			set { Checked = value.HasValue; if (value.HasValue) base.Value = value.Value; }
		}
	}
}
