// The view of the volume-control page of data logging: the generic view plus what the presenter asks of it.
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
	public class DataLoggingVCAdjustPageView : GenericView, IBaseDataLoggingPageView, IDataLoggingVCAdjustPageView
	{
		public DataLoggingVCAdjustPageView(Presenter presenter) : base(presenter) { }
		public object LoggingActiveInfo { get { return Text; } set { Text = value?.ToString(); } }
		public Token? MoreButtonsTooltip { get; set; }
		public bool MoreButtonsVisible
		{
			get { return ((Control)FindControl("btnMoreLeft")).Visible; }
			set { ((Control)FindControl("btnMoreLeft")).Visible = ((Control)FindControl("btnMoreRight")).Visible = value; }
		}
	}
}
