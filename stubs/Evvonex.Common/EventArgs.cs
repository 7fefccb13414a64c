// Stand-in for Evvonex.Common.EventArgs<T> of the product family's common library: event
// arguments that carry one value.
namespace Evvonex.Common
{
	public class EventArgs<T> : System.EventArgs
	{
		public EventArgs(T data) { Data = data; }
		public T Data { get; }
		public static implicit operator EventArgs<T>(T data) => new EventArgs<T>(data);
	}
}
