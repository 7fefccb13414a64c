// Stand-in for Evvonex.Common.Side of the product family's common library: the side of the head an
// instrument sits on. The code spells some values in several ways; the aliases keep one value each.
namespace Evvonex.Common
{
	public enum Side
	{
		None = 0,
		Left = 1,
		Right = 2,
		Both = 3,
		LEFT = Left,
		RIGHT = Right,
		Binaural = Both,
		Undefined = None,
		UNDEFINED = None,
		Unknown = None,
		Unspecified = None,
		NotSpecified = None,
		Default = None,
	}
}
