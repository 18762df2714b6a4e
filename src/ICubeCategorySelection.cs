/*
 * The cube category chosen last in the cube selector or the cube depot, shared by both.
 */
internal sealed class ICubeCategorySelection
{
    public CubeCategory Category = CubeCategory.Chassis;

    public CubeCategory currentCategory
    {
        get { return Category; }
        set { Category = value; }
    }
}
