// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a PictureBox behind IPicture; the image is found by its relative name in the image folder, a blank placeholder when missing.
using System.Windows.Forms;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclPictureBox : PictureBox, IPicture
	{
		private string _imageName;
		public VclPictureBox() { Width = 64; Height = 64; SizeMode = PictureBoxSizeMode.Zoom; BorderStyle = BorderStyle.FixedSingle; }
		public string Id => Name;
		public string Role { get; set; }
		public string ImageName
		{
			get { return _imageName; }
			set { _imageName = value; Image = SapphireResourceService.LoadImage(value, 64); }
		}
	}
}
