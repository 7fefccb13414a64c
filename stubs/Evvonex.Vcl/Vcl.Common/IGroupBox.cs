// Stand-in for Evvonex.Vcl.Common.IGroupBox of the GUI framework (Evvonex.Vcl): a frame around controls.
namespace Evvonex.Vcl.Common
{
	public interface IGroupBox : IControl
	{
	}
}
