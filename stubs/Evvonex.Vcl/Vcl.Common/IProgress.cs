// Stand-in for Evvonex.Vcl.Common.IProgress of the GUI framework (Evvonex.Vcl): a progress bar.
namespace Evvonex.Vcl.Common
{
	public interface IProgress : IControl
	{
		int Minimum { get; set; }
		int Maximum { get; set; }
		double Value { get; set; }
	}
}
