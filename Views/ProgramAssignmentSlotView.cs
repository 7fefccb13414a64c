// The view of one program slot: the generic view plus what the presenter asks of it.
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
	public class ProgramAssignmentSlotView : GenericView, IProgramAssignmentSlotView
	{
		public ProgramAssignmentSlotView(Presenter presenter) : base(presenter) { }
		/// <summary>The comment as the user typed it in the slot's edit box (txbEdit).</summary>
		public string Comment
		{
			get => (FindControl("txbEdit") as IText)?.Text;
			set { if (FindControl("txbEdit") is IText text) text.Text = value; }
		}
		public bool IsExpanded { get; set; }
		public event EventHandler<SelectionChangedEventArgs> HoverItemChanged;
		/// <summary>Tells the presenter which entry the mouse is over.</summary>
		public void Hover(ISelectItem item) => HoverItemChanged?.Invoke(this, new SelectionChangedEventArgs(item));
	}
}
