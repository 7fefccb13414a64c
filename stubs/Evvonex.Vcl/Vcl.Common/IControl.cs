// Stand-in for Evvonex.Vcl.Common.IControl of the GUI framework (Evvonex.Vcl): a control with a tag.
namespace Evvonex.Vcl.Common
{
	public interface IControl : IControlBase
	{
		object Tag { get; set; }
	}
}
