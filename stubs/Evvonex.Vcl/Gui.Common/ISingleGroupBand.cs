// Stand-in for Evvonex.Gui.Common.ISingleGroupBand of the GUI framework: a band of one group.
namespace Evvonex.Gui.Common
{
	public interface ISingleGroupBand : IBand
	{
		IGroup Group { get; }
		object Tag { get; set; }
	}
}
