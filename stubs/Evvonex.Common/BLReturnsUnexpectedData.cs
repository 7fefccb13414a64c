// Stand-in for Evvonex.Common.BLReturnsUnexpectedData of the product family's common library: the
// exception thrown when the business layer returns data the GUI cannot use.
using System;

namespace Evvonex.Common
{
	public class BLReturnsUnexpectedData : Exception
	{
		public BLReturnsUnexpectedData(string message) : base(message) { }
	}
}
