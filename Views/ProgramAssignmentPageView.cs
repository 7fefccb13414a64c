// The view of the program assignment with its slot views: the generic view plus what the presenter asks of it.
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
	public class ProgramAssignmentPageView : GenericView, IProgramAssignmentPageView
	{
		public ProgramAssignmentPageView(Presenter presenter) : base(presenter) { _slots = new ViewList(GetHost("Slots")); }
		private readonly ViewList _slots;
		public bool ShowImages { get; set; }
		public IList<IView> SlotList => _slots;
		/// <summary>The slot views, shown in the "Slots" place in their order.</summary>
		private sealed class ViewList : System.Collections.ObjectModel.Collection<IView>
		{
			private readonly Control _host;
			public ViewList(Control host) { _host = host; }
			protected override void InsertItem(int index, IView item) { base.InsertItem(index, item); _host.Controls.Add(item.Control); _host.Controls.SetChildIndex(item.Control, index); }
			protected override void RemoveItem(int index) { _host.Controls.Remove(this[index].Control); base.RemoveItem(index); }
			protected override void ClearItems() { foreach (var view in this) _host.Controls.Remove(view.Control); base.ClearItems(); }
		}
	}
}
