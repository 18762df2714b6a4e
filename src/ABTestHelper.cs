/*
 * Holds the current A/B test assignment in static state. SetTestInfo stores it, and the getters
 * return the active test name, the group number, or that number mapped through a fixed four-entry
 * name table.
 */
using ABTesting;

internal static class ABTestHelper
{
    private static TestInfo _testInfo;

    private static readonly string[] GroupNames = new string[]
    {
        StringResolver.ResolveString(85325074),
        StringResolver.ResolveString(85325066),
        StringResolver.ResolveString(85325058),
        StringResolver.ResolveString(85325114)
    };

    internal static int GetTestGroup()
    {
        return _testInfo.TestGroup;
    }

    internal static string GetTestGroupName()
    {
        int group = GetTestGroup();
        // Group must be 0 to 3; any other value throws IndexOutOfRangeException.
        return GroupNames[group];
    }

    internal static string GetActiveTestName()
    {
        return _testInfo.ActiveTestName;
    }

    internal static void SetTestInfo(TestInfo testInfo)
    {
        _testInfo = testInfo;
    }
}
