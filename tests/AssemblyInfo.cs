using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// WinForms under Mono is not thread-safe: the tests run one at a time, in the order of their names, so every run takes the same path.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Xunit.TestCollectionOrderer("Evvonex.Tests.ByName", "Evvonex.Tests")]
[assembly: Xunit.TestCaseOrderer("Evvonex.Tests.ByName", "Evvonex.Tests")]

namespace Evvonex.Tests
{
	public sealed class ByName : ITestCollectionOrderer, ITestCaseOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
			=> collections.OrderBy(c => c.DisplayName, System.StringComparer.Ordinal);

		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase
			=> cases.OrderBy(c => c.DisplayName, System.StringComparer.Ordinal);
	}
}
