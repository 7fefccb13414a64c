// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a GroupBox behind IGroupBox.
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclGroupBox : GroupBox, IGroupBox
	{
		public string Id => Name;
	}
}
