// The view of the audiogram editor: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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
		/// <summary>The pop-up menu the right button opens.</summary>
		public readonly ContextMenuStrip PopUp = new ContextMenuStrip();

		public AudiogramEditorDialogView(Presenter presenter) : base(presenter)
		{
			AddItems("sel1CurveSelection", "HTL", "BCL", "UCL");
			// the pop-up menu of the editor's delete commands
			foreach (string id in new[] { "AudiogramEditorDeletePoint", "AudiogramEditorDeleteCurve", "AudiogramEditorDeleteAudiogram" })
				PopUp.Items.Add(new ToolStripMenuItem(id, null, (s, e) => presenter.Context.ActionManager.GetCommand<SimpleCommand>(id).Execute()) { Name = id });
			PopUp.Opening += (s, e) => { foreach (ToolStripItem item in PopUp.Items) item.Enabled = presenter.Context.ActionManager.GetCommand<SimpleCommand>(item.Name).Enabled; };
			PopUp.Closed += (s, e) => IsPopUpVisible = false;
			ReportClicksOfGraphs(this);
			// OK and Cancel close the editor (the presenter's Cancel drops what was not saved)
			foreach (string id in new[] { "btnOK", "btnCancel" }) ((Control)FindControl(id)).Click += (s, e) => FindForm().Close();
		}
		public Side ActiveSide { get; set; }
		public bool IsPopUpVisible { get; set; }
		public event EventHandler<MousePresenterEventArgs> MouseClick;
		public event EventHandler UpdatePopUpItems;
		public string SelectedCurve { get; private set; }
		public Token? CopyCurveToolTip { get; private set; }
		public void Configure(params object[] arguments) { }
		public void InitializeCurveSelection(string curve)
		{
			SelectedCurve = curve;
			var selection = (VclComboBox)FindControl("sel1CurveSelection");
			selection.SetSelectedIndexSilently(selection.Items.ToList().FindIndex(item => item.Id == curve));
		}
		public void SetCopyCurveButtonsToolTip(Token toolTip) => CopyCurveToolTip = toolTip;
		public void SetupViewContainer() { }
		/// <summary>Reports a click of the editor's area (right button: the pop-up menu is asked for).</summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				UpdatePopUpItems?.Invoke(this, EventArgs.Empty);
				IsPopUpVisible = true;
				PopUp.Show(Cursor.Position);
			}
			MouseClick?.Invoke(this, new MousePresenterEventArgs(e.Button == System.Windows.Forms.MouseButtons.Left ? Vcl.Common.MouseButtons.Left : Vcl.Common.MouseButtons.MiddleRight, e.X, e.Y));
		}
		/// <summary>A click on a graph is a click of the editor's area, which the graphs lie in.</summary>
		private void ReportClicksOfGraphs(Control control)
		{
			control.ControlAdded += (s, e) => ReportClicksOfGraphs(e.Control);
			if (control is AudioGraphControl) control.MouseClick += (s, e) => OnMouseClick(e);
			foreach (Control child in control.Controls) ReportClicksOfGraphs(child);
		}
	}
}
