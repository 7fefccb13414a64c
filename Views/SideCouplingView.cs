// The view of a page of dynamic controls with a side-coupling switch: the generic view plus what the presenter asks of it.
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
	public class SideCouplingView : GenericView, ISideCoupling
	{
		public SideCouplingView(Presenter presenter) : base(presenter) { }
		private readonly CheckBox _coupling = new CheckBox { Name = "chkSideCoupling", Text = "LBL_SIDE_COUPLING", AutoSize = true };
		public event EventHandler<SideCouplingEventArgs> CouplingChanged;
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (_coupling.Parent != null) return;
			_coupling.CheckedChanged += (s, e) => CouplingChanged?.Invoke(this, new SideCouplingEventArgs(_coupling.Checked));
			GetHost("SideCoupling").Controls.Add(_coupling);
		}
	}
}
