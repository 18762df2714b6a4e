/*
 * The types of the battle context, set up when a battle root starts; none needs setting up yet.
 */
internal static class TypeRegistry2
{
    public static void Init()
    {
    }
}
