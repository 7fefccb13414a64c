// Stand-in for Evvonex.Gui.Common.SapphireContext of the GUI framework: the program's context: the framework context plus the resource service of the program's images.
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Common
{
	public class SapphireContext : VclContext
	{
		public SapphireResourceService SapphireResourceService { get; } = new SapphireResourceService();
	}
}
