// The view of the instrument selection wizard: the generic view plus what the presenter asks of it.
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
	public class HISelectionWizardView : GenericView, IHISelectionWizardView
	{
		/// <summary>Accept closes the wizard unless the presenter keeps it open (for the transfer summary page).</summary>
		public HISelectionWizardView(Presenter presenter) : base(presenter) { ((Control)FindControl("btnAccept")).Click += (s, e) => { if (!KeepOpenOnAccept) FindForm().Close(); }; }
		public bool KeepOpenOnAccept { get; set; }
	}
}
