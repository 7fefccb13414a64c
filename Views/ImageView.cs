// The view of an instrument's picture (a blank placeholder when the image is missing) and its state.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class ImageView : GenericView, IImageView
	{
		public ImageView(Presenter presenter) : base(presenter) { }
		private readonly VclPictureBox _picture = new VclPictureBox { Name = "pbxHI" };
		private readonly Label _state = new Label { Name = "lblHIState", AutoSize = true };
		public void UpdateImage(string imagePath, bool isSideAvailable, bool isConnected, bool passwordAvailable, Side side)
		{
			// The first call adds both the picture and the state label to the "Image" host; later
			// calls only update them.
			if (_picture.Parent == null) { GetHost("Image").Controls.Add(_picture); GetHost("Image").Controls.Add(_state); }
			_picture.ImageName = imagePath;
			// The state text is still set when the side is unavailable and the picture is hidden.
			// A simulated side with a password reads "<side> LBL_SIMULATED LBL_PASSWORD".
			_picture.Visible = isSideAvailable;
			_state.Text = side + (isConnected ? " LBL_CONNECTED" : " LBL_SIMULATED") + (passwordAvailable ? " LBL_PASSWORD" : "");
		}
	}
}
