// Stand-in for Evvonex.Vcl.Common.PickAction of the GUI framework (Evvonex.Vcl): one execution of a pick command with the choice picked.
namespace Evvonex.Vcl.Common
{
	public class PickAction : SimpleAction
	{
		public PickAction(PickCommand command, string choiceId) : base(command) { Command = command; ChoiceId = choiceId; }
		public new PickCommand Command { get; }
		public string ChoiceId { get; }
	}
}
