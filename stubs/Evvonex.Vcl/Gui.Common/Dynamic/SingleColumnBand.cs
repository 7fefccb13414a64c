// Stand-in for Evvonex.Gui.Common.Dynamic.SingleColumnBand of the GUI framework: a band of one group.
namespace Evvonex.Gui.Common.Dynamic
{
	public class SingleColumnBand : Band
	{
		public SingleColumnBand(ISingleGroupBand blBand, Vcl.Common.Dynamic.Group template) : base(blBand)
		{
			AddGroup(new Group(template, blBand?.Group));
		}
	}
}
