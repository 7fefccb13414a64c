// The view of an in-situ audiometry graph: the generic view plus what the presenter asks of it.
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
	public class InSituAudiometryGraphView : GenericView, IInSituAudiometryGraphView
	{
		public InSituAudiometryGraphView(Presenter presenter) : base(presenter) { }
		public new event EventHandler<MouseClickPresenterEventArgs> Click;
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			Click?.Invoke(this, new MouseClickPresenterEventArgs(Vcl.Common.MouseButtons.Left, e.X, e.Y));
		}
	}
}
