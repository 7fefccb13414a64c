// Stand-in for Evvonex.Vcl.Common.ISelectItem of the GUI framework (Evvonex.Vcl): one entry of a selection control.
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public interface ISelectItem
	{
		string Id { get; set; }
		Token? Token { get; set; }
		object Tag { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		bool Selected { get; set; }
		bool IsDefault { get; set; }
	}
}
