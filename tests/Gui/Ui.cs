using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.Views;

namespace Evvonex.Tests.Gui
{
	/// <summary>Answers the dialogs the program opens, as a user does: a timer of the loop a modal dialog runs looks at the open
	/// dialogs; the first answer for a dialog's presenter runs on it, a dialog without an answer is closed, a failed answer fails the test.</summary>
	internal sealed class Ui : IDisposable
	{
		private readonly Timer _timer = new Timer { Interval = 50 };
		private readonly List<KeyValuePair<string, Action<Form>>> _answers = new List<KeyValuePair<string, Action<Form>>>();
		private readonly HashSet<Form> _seen = new HashSet<Form>();
		private readonly List<Exception> _errors = new List<Exception>();

		public Ui()
		{
			_timer.Tick += (s, e) => Answer();
			_timer.Start();
		}

		/// <summary>The presenters of the dialogs shown, in order.</summary>
		public List<string> Shown { get; } = new List<string>();

		public Ui On(string presenter, Action<Form> answer)
		{
			_answers.Add(new KeyValuePair<string, Action<Form>>(presenter, answer));
			return this;
		}

		public static void Click(Control root, string name) => ((IButtonControl)root.Controls.Find(name, true).First()).PerformClick();

		public static void Type(Control root, string name, string text) => root.Controls.Find(name, true).First().Text = text;

		private void Answer()
		{
			foreach (var dialog in Application.OpenForms.OfType<Form>().Where(f => f.Visible && f != Evvonex.Start.Program.MainWindow && !_seen.Contains(f)).ToList())
			{
				_seen.Add(dialog);
				string name = (dialog as DialogViewContainer)?.View.Control.Name ?? dialog.Text;
				Shown.Add(name);
				int index = _answers.FindIndex(a => a.Key == name);
				if (index < 0) { dialog.Close(); continue; }
				var answer = _answers[index].Value;
				_answers.RemoveAt(index);
				dialog.BeginInvoke((Action)(() =>
				{
					try { answer(dialog); }
					catch (Exception e) { _errors.Add(e); dialog.Close(); }
				}));
			}
		}

		/// <summary>Stops answering and ends the program's session, as another client's session would (it lets go of the office
		/// database and the instruments for the tests after it); an answer that failed fails the test.</summary>
		public void Dispose()
		{
			_timer.Dispose();
			// the program's main presenter and its command handlers end with the test, as with the program
			if (Evvonex.Start.Program.MainPresenter?.IsDisposed == false) Evvonex.Start.Program.MainPresenter.Dispose();
			Evvonex.Start.Program.Context?.PushNewSession();
			Evvonex.Start.Program.Context?.PopPriorSession();
			if (_errors.Count > 0) throw new AggregateException(_errors);
		}
	}
}
