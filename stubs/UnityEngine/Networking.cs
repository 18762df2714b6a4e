/* Stand-in for the engine's UnityEngine.Networking namespace: src only names the namespace in
   using directives, so UnityWebRequest is empty. */
namespace UnityEngine.Networking
{
    public sealed class UnityWebRequest
    {
    }
}
