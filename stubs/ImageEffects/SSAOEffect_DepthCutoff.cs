/* Stand-in for the engine's Standard Assets SSAO image effect (depth cutoff variant): plain, renders nothing. */
using UnityEngine;

public class SSAOEffect_DepthCutoff : MonoBehaviour
{
}
