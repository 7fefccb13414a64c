// Stand-in for Evvonex.Vcl.Common.SelectionChangingEventArgs of the GUI framework (Evvonex.Vcl): a selection about to change, which a handler may cancel.
namespace Evvonex.Vcl.Common
{
	public class SelectionChangingEventArgs : SelectionChangedEventArgs
	{
		public SelectionChangingEventArgs(ISelectItem item) : base(item) { }
		public bool Cancel { get; set; }
	}
}
