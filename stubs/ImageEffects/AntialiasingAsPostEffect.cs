/* Stand-in for the engine's Standard Assets image effect AntialiasingAsPostEffect: plain, renders nothing. */
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
