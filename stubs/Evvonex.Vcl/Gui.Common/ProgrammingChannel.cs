// Stand-in for Evvonex.Gui.Common.ProgrammingChannel of the GUI framework: the programming
// interfaces an instrument can be reached through.
namespace Evvonex.Gui.Common
{
	public enum ProgrammingChannel
	{
		Undefined = 0,
		HiPro,
		NoahLink,
		NoahLinkOrNearComWired,
		NearComWireless,
		ExpressLink,
		ConnectLink,
	}
}
