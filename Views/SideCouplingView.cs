// The view of a page of dynamic controls with a side-coupling switch: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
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
		/// <summary>The box shows the sides' coupling of the session's fitting, as the tuning pages do, and follows it.</summary>
		public SideCouplingView(Presenter presenter) : base(presenter)
		{
			using (var session = presenter.Context?.GetActiveSession<ISession>()) _slots = session?.Fitting.Slots;
		}
		private readonly SlotsNode _slots;
		private readonly CheckBox _coupling = new CheckBox { Name = "chkSideCoupling", Text = "LBL_SIDE_COUPLING", AutoSize = true };
		public event EventHandler<SideCouplingEventArgs> CouplingChanged;
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (_coupling.Parent != null) return;
			ShowCoupling(this, EventArgs.Empty);
			_coupling.CheckedChanged += (s, e) => CouplingChanged?.Invoke(this, new SideCouplingEventArgs(_coupling.Checked));
			GetHost("SideCoupling").Controls.Add(_coupling);
			if (_slots != null) _slots.NodeChanged += ShowCoupling;
		}
		private void ShowCoupling(object sender, EventArgs e)
		{
			if (_slots != null && !_slots.SessionIsDisposed) _coupling.Checked = _slots.Data.SidesAreCoupled;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && _slots != null) _slots.NodeChanged -= ShowCoupling;
			base.Dispose(disposing);
		}
	}
}
