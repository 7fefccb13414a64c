// Stand-in for the dialog window of the GUI framework of the GUI framework: a WinForms form around a view, shown modal or not; its caption is the view's title.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evvonex.Gui.Views
{
	public class DialogViewContainer : Form, IDialogViewContainer
	{
		public DialogViewContainer(IView view)
		{
			View = view;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			view.Control.Dock = DockStyle.Fill;
			Controls.Add(view.Control);
			Text = view.Token?.Text ?? view.Text ?? "";
			view.Control.TextChanged += (s, e) => Text = view.Control.Text;
			FormClosed += (s, e) => DialogClosed?.Invoke(this, EventArgs.Empty);
		}

		public IView View { get; }
		public event EventHandler DialogClosed;

		public void LockMinimumSize() { MinimumSize = Size; }
		public void LocateAtMousePointer() { StartPosition = FormStartPosition.Manual; Location = Cursor.Position; }

		/// <summary>No larger than the screen, and on it: a larger view scrolls within the window.</summary>
		protected override void OnShown(EventArgs e)
		{
			Rectangle screen = Screen.FromControl(this).WorkingArea;
			if (Width > screen.Width || Height > screen.Height)
			{
				var bounds = new Rectangle(screen.Location, new Size(Math.Min(Width + SystemInformation.VerticalScrollBarWidth, screen.Width), Math.Min(Height, screen.Height)));
				AutoSize = false;
				View.Control.Dock = DockStyle.None;
				AutoScroll = true;
				Bounds = bounds;
			}
			else Location = new Point(Math.Max(screen.Left, Math.Min(Left, screen.Right - Width)), Math.Max(screen.Top, Math.Min(Top, screen.Bottom - Height)));
			base.OnShown(e);
		}

		/// <summary>Takes the view back out, so that closing the window does not dispose it.</summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			Controls.Remove(View.Control);
			base.OnFormClosed(e);
		}
	}
}
