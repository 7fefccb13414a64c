// Stand-in for Evvonex.Vcl.Common.IControl of the GUI framework (Evvonex.Vcl): a control with an id and a tag.
namespace Evvonex.Vcl.Common
{
	public interface IControl : IControlBase
	{
		string Id { get; }
		object Tag { get; set; }
	}
}
