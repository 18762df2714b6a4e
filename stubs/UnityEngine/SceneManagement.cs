/* Stand-in for the engine's UnityEngine.SceneManagement namespace: src only names the namespace
   in a using directive (scenes switch through Application.LoadLevel), so SceneManager is empty. */
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
