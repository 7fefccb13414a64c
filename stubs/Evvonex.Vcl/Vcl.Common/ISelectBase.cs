// Stand-in for Evvonex.Vcl.Common.ISelectBase of the GUI framework (Evvonex.Vcl): a control that holds entries.
using System.Collections.Generic;

namespace Evvonex.Vcl.Common
{
	public interface ISelectBase : IControl
	{
		IList<ISelectItem> Items { get; }
		bool AllowAllUp { get; set; }
		void SelectNone();
	}
}
