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
		public ToolBarView(Presenter presenter) : base(presenter) { }
		public string CurrentState { get; private set; }
		public void SetCurrentState(string stateId) => CurrentState = stateId;
	}
}
