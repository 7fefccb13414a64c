// Stand-in for Evvonex.Vcl.Common.BaseAction of the GUI framework (Evvonex.Vcl): one execution of a command.
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public abstract class BaseAction
	{
		protected BaseAction(BaseCommand command) { BaseCommand = command; }
		/// <summary>The id of the action (its number, as text).</summary>
		public string Id { get; internal set; }
		public BaseCommand BaseCommand { get; }
		public Token? Description { get; set; }
		public bool IsCancelled { get; private set; }
		public void Cancel() { IsCancelled = true; }
	}
}
