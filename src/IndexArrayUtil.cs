/*
 * Array helpers of the typed-value family: AreEqual tells whether two index arrays hold the same
 * indices in the same order (two nulls match).
 */
internal static class IndexArrayUtil
{
    public static bool AreEqual(int[] a, int[] b)
    {
        if (a == b)
        {
            return true;
        }

        if (a == null || b == null || a.Length != b.Length)
        {
            return false;
        }

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }

        return true;
    }
}
