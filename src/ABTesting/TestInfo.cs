/*
 * The A/B test the server put this player in: the active test's name and the player's group.
 */
namespace ABTesting
{
    public sealed class TestInfo
    {
        public string ActiveTestName;

        public int TestGroup;
    }
}
