/* Stand-in for the engine's UnityEngine.Assertions namespace: src only names the namespace in a
   using directive, so Assert is empty. */
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
