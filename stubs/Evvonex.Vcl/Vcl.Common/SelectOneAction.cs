// Stand-in for Evvonex.Vcl.Common.SelectOneAction of the GUI framework (Evvonex.Vcl): one execution of a select-one command.
namespace Evvonex.Vcl.Common
{
	public class SelectOneAction : SimpleAction
	{
		public SelectOneAction(SelectOneCommand command) : base(command) { Command = command; }
		public new SelectOneCommand Command { get; }
	}
}
