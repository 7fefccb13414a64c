// The view of the REM-fit wizard: the generic view plus what the presenter asks of it.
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
	public class RemFitDialogView : GenericView, IRemFitDialogView
	{
		/// <summary>A side's graphs (unaided, aided, applied) stand side by side, a row for each side, above the page and its buttons.</summary>
		public RemFitDialogView(Presenter presenter) : base(presenter)
		{
			foreach (string side in new[] { "Right", "Left" })
			{
				var row = (FlowLayoutPanel)GetHost("Graphs" + side);
				row.FlowDirection = FlowDirection.LeftToRight;
				foreach (string graph in new[] { "reugGraph", "reagGraph", "remFitApplyGraph" }) row.Controls.Add(GetHost(graph + side));
			}
		}
		public WizardState WizardState { get; set; }
		public bool HasError { get; set; }
		public void Configure(params object[] arguments) { }
	}
}
