// Stand-in for Evvonex.Gui.Presenters.BaseNavigationPresenter of the GUI framework: the navigation of the main window: a button for each state of the state machine; a click activates that state.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseNavigationPresenter : Presenter
	{
		protected override void DoInitializeAfterView()
		{
			base.DoInitializeAfterView();
			Control host = View.GetHost("States");
			foreach (var state in MainPresenter.StateMachine.States.Where(s => s.InNavigation))
			{
				string id = state.Id;
				var button = new RadioButton { Name = id, Text = state.Token.Text, Appearance = Appearance.Button, AutoSize = true, AutoCheck = false };
				button.Click += (s, e) => MainPresenter.StateMachine.ActivateState(id);
				host.Controls.Add(button);
			}
			UpdateStates();
		}

		/// <summary>Marks the button of the active state.</summary>
		internal void UpdateStates()
		{
			if (!HasView) return;
			foreach (RadioButton button in View.GetHost("States").Controls.OfType<RadioButton>())
				button.Checked = button.Name == MainPresenter.StateMachine.ActiveStateId;
		}
	}
}
