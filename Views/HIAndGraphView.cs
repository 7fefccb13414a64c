// The view of an instrument page with its graphs and instrument pictures: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class HIAndGraphView : GenericView, IHIAndGraphView, IHearingInstrumentView
	{
		public HIAndGraphView(Presenter presenter) : base(presenter) { }
		public void Configure(params object[] arguments) { }
		/// <summary>Shows the instrument picture of a side (a blank placeholder when the image is missing).</summary>
		public void UpdateHIImageAsFilePath(Side side, string relativeImagePath)
		{
			var picture = (VclPictureBox)(GetHost("HI" + side).Controls.Count > 0 ? GetHost("HI" + side).Controls[0] : null);
			if (picture == null) GetHost("HI" + side).Controls.Add(picture = new VclPictureBox { Name = "pbxHI" + side });
			picture.ImageName = relativeImagePath;
		}
	}
}
