// The view of the toolbar: the generic view plus what the presenter asks of it.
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
	public class ToolBarView : GenericView, IToolBarView
	{
		public ToolBarView(Presenter presenter) : base(presenter)
		{
			// the commands wrap into rows no wider than the window, so that each stays within reach
			var commands = (FlowLayoutPanel)GetHost("Commands");
			commands.WrapContents = true;
			commands.Layout += (s, e) =>
			{
				int width = (FindForm()?.ClientSize.Width ?? 0) - SystemInformation.VerticalScrollBarWidth - 2 * commands.Margin.Horizontal;
				if (width > 0 && commands.MaximumSize.Width != width) commands.MaximumSize = new Size(width, 0);
			};
		}
		public string CurrentState { get; private set; }
		public void SetCurrentState(string stateId) => CurrentState = stateId;
	}
}
