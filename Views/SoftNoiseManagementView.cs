// The view of the soft-noise management of a side: the generic view plus what the presenter asks of it.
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
	public class SoftNoiseManagementView : GenericView, ISoftNoiseManagement
	{
		/// <summary>The soft noise management choice holds three entries; the presenter gives them the states' ids and hides those it does not need.</summary>
		public SoftNoiseManagementView(Presenter presenter) : base(presenter) { AddItems("sel1SoftNoiseManagement", "LBL_SNM_OFF", "LBL_SNM_MILD", "LBL_SNM_STRONG"); }
		public Side Side { get; set; }
	}
}
