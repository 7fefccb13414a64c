// Stand-in for Evvonex.Vcl.Common.ComplexAction of the GUI framework (Evvonex.Vcl): one execution of a complex command.
namespace Evvonex.Vcl.Common
{
	public class ComplexAction : SimpleAction
	{
		public ComplexAction(ComplexCommand command) : base(command) { Command = command; }
		public new ComplexCommand Command { get; }
	}
}
