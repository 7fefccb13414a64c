// The view of the client manager's page: the generic view plus what the presenter asks of it.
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
	public class ClientManagerPageView : GenericView, IClientEditorPage
	{
		public ClientManagerPageView(Presenter presenter) : base(presenter) { }
		public void UpdateView() => PerformLayout();
	}
}
