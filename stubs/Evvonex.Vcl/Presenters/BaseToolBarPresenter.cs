// Stand-in for Evvonex.Gui.Presenters.BaseToolBarPresenter of the GUI framework: the toolbar of the main window: a button for each command the state machine lists; a click executes the command (a pick command: the choice clicked in the button's menu), and the button follows the command's enabled, visible and checked state.
using System;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseToolBarPresenter : Presenter
	{
		protected override void DoInitializeAfterView()
		{
			base.DoInitializeAfterView();
			Control host = View.GetHost("Commands");
			foreach (string id in MainPresenter.StateMachine.ToolBarCommands)
			{
				var command = Context.ActionManager.GetCommand<SimpleCommand>(id);
				var button = command is ToggleCommand ? new CheckBox { Appearance = Appearance.Button } : (ButtonBase)new Button();
				button.Name = id;
				button.AutoSize = true;
				EventHandler update = (s, e) =>
				{
					button.Text = command.Description?.Text ?? id;
					button.Enabled = command.Enabled;
					button.Visible = command.Visible;
					if (button is CheckBox check && command is ToggleCommand toggle) check.Checked = toggle.Checked;
				};
				command.Changed += update;
				button.Disposed += (s, e) => command.Changed -= update;
				update(null, EventArgs.Empty);
				if (command is PickCommand pick)
				{
					// a pick command offers its choices in the button's menu; the one clicked runs the command with it
					var menu = button.ContextMenuStrip = new ContextMenuStrip();
					menu.Opening += (s, e) =>
					{
						menu.Items.Clear();
						foreach (var choice in pick.Choices) { string choiceId = choice.Id; menu.Items.Add(choice.Caption?.Text ?? choiceId, null, (o, a) => pick.Execute(choiceId)).Name = choiceId; }
						e.Cancel = menu.Items.Count == 0;
					};
					button.Disposed += (s, e) => menu.Dispose();
				}
				button.Click += (s, e) =>
				{
					if (command is ToggleCommand toggle) toggle.Checked = !toggle.Checked;
					else if (button.ContextMenuStrip != null) button.ContextMenuStrip.Show(button, 0, button.Height);
					else command.Execute();
				};
				host.Controls.Add(button);
			}
		}
	}
}
