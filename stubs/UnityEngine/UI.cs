/* Stand-in for the engine's UnityEngine.UI namespace: src only names the namespace in using
   directives, so Graphic is empty. */
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
    }
}
