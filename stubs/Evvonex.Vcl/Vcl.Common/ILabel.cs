// Stand-in for Evvonex.Vcl.Common.ILabel of the GUI framework (Evvonex.Vcl): a text shown to the user.
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public interface ILabel : IControl
	{
		Token? Token { get; set; }
		string Text { get; set; }
	}
}
