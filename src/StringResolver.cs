/*
 * Stands where the code keeps its strings out of plain sight. Each id resolves to a stable opaque
 * token made from the id alone: the same id always gives the same token, two ids never give the
 * same one, and no text is recovered from it. A token is also a valid XML name, since the code
 * names saved elements with them.
 */
public static class StringResolver
{
    public static string ResolveString(int id)
    {
        return "_" + id;
    }
}
