// Stand-in for Evvonex.Vcl.Common.SimpleAction of the GUI framework (Evvonex.Vcl): one execution of a simple command.
namespace Evvonex.Vcl.Common
{
	public class SimpleAction : BaseAction
	{
		public SimpleAction(SimpleCommand command) : base(command) { Command = command; }
		public SimpleCommand Command { get; }
	}
}
