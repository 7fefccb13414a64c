// Stand-in for Evvonex.Vcl.Common.IControlBase of the GUI framework (Evvonex.Vcl): what every control offers.
namespace Evvonex.Vcl.Common
{
	public interface IControlBase
	{
		bool Enabled { get; set; }
		bool Visible { get; set; }
	}
}
