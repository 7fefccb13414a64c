// Stand-in for Evvonex.Vcl.Common.ToggleAction of the GUI framework (Evvonex.Vcl): one execution of a toggle command.
namespace Evvonex.Vcl.Common
{
	public class ToggleAction : SimpleAction
	{
		public ToggleAction(ToggleCommand command) : base(command) { Command = command; }
		public new ToggleCommand Command { get; }
	}
}
