// The engine stand-in is one static world: tests take turns in it, in a fixed order.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("ByName", "Game.Tests")]
[assembly: TestCaseOrderer("ByName", "Game.Tests")]

/* Runs the test classes, and the tests of each, in the order of their names. */
public sealed class ByName : ITestCollectionOrderer, ITestCaseOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
    {
        return testCollections.OrderBy(collection => collection.DisplayName, System.StringComparer.Ordinal);
    }

    public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
    {
        return testCases.OrderBy(testCase => testCase.DisplayName, System.StringComparer.Ordinal);
    }
}
