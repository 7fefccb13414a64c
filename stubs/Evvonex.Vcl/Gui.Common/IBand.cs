// Stand-in for Evvonex.Gui.Common.IBand of the GUI framework: a band, one row of dynamic controls
// that the business layer describes.
using Evvonex.Localization;

namespace Evvonex.Gui.Common
{
	public interface IBand
	{
		string Id { get; }
		Token? Name { get; }
	}
}
