// The view of the audiogram editor: the generic view plus what the presenter asks of it.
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
	public class AudiogramEditorDialogView : GenericView, IAudiogramEditorDialogView
	{
		public AudiogramEditorDialogView(Presenter presenter) : base(presenter) { }
		public Side ActiveSide { get; set; }
		public bool IsPopUpVisible { get; set; }
		public event EventHandler<MousePresenterEventArgs> MouseClick;
		public event EventHandler UpdatePopUpItems;
		public string SelectedCurve { get; private set; }
		public Token? CopyCurveToolTip { get; private set; }
		public void Configure(params object[] arguments) { }
		public void InitializeCurveSelection(string curve) => SelectedCurve = curve;
		public void SetCopyCurveButtonsToolTip(Token toolTip) => CopyCurveToolTip = toolTip;
		public void SetupViewContainer() { }
		/// <summary>Reports a click of the editor's area (right button: the pop-up menu is asked for).</summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Right) UpdatePopUpItems?.Invoke(this, EventArgs.Empty);
			MouseClick?.Invoke(this, new MousePresenterEventArgs(e.Button == System.Windows.Forms.MouseButtons.Left ? Vcl.Common.MouseButtons.Left : Vcl.Common.MouseButtons.MiddleRight, e.X, e.Y));
		}
	}
}
