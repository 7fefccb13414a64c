// Stand-in for Evvonex.Common.EventArgsWithResult of the product family's common library: event
// arguments that carry a value and take back a result from the handler.
namespace Evvonex.Common
{
	public class EventArgsWithResult<TResult, TData> : EventArgs<TData>
	{
		public EventArgsWithResult(TData data) : base(data) { }
		public TResult Result { get; set; }
	}
}
