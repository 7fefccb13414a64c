// Stand-in for Evvonex.Vcl.Common.IDate of the GUI framework (Evvonex.Vcl): a date entry.
using System;

namespace Evvonex.Vcl.Common
{
	public interface IDate : IControl
	{
		DateTime? Value { get; set; }
	}
}
