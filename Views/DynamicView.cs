// A view that holds its layout while its dynamic controls are refreshed: the generic view plus what the presenter asks of it.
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
	public class DynamicView : GenericView, IDynamicView
	{
		public DynamicView(Presenter presenter) : base(presenter) { }
		public void BeforeRefreshingDynamicControls(object sender, object bandSetKey) => GetHost(bandSetKey.ToString()).SuspendLayout();
		public void AfterRefreshingDynamicControls(object sender, object bandSetKey) => GetHost(bandSetKey.ToString()).ResumeLayout();
	}
}
