// The view of a message box: the generic view with an icon picture in front (Buttons\Icons\MessageBox\<icon>.png,
// a blank placeholder when the image is missing).
using System.Windows.Forms;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class MessageBoxDialogView : GenericView, IMessageBoxDialog
	{
		private readonly VclPictureBox _icon = new VclPictureBox { Name = "pbxIcon", Width = 32, Height = 32 };
		private Types.MessageBoxIcon _iconKind;

		public MessageBoxDialogView(Presenter presenter) : base(presenter)
		{
			_icon.Dock = DockStyle.Left;
			Controls.Add(_icon);
		}

		public Types.MessageBoxIcon Icon
		{
			get { return _iconKind; }
			set
			{
				_iconKind = value;
				_icon.ImageName = value == Types.MessageBoxIcon.None ? null : @"Buttons\Icons\MessageBox\" + value + ".png";
			}
		}
	}
}
