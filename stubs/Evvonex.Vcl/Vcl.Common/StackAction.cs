// Stand-in for Evvonex.Vcl.Common.StackAction of the GUI framework (Evvonex.Vcl): one execution of a stack command.
namespace Evvonex.Vcl.Common
{
	public class StackAction : SimpleAction
	{
		public StackAction(StackCommand command) : base(command) { Command = command; }
		public new StackCommand Command { get; }
	}
}
