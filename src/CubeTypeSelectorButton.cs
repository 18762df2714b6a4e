/*
 * Plays a fixed named animation on the container's legacy Animation component when the button is
 * clicked.
 */
using UnityEngine;

public sealed class CubeTypeSelectorButton : MonoBehaviour
{
    public GameObject AnimationContainer;
    string animationName = StringResolver.ResolveString( 85313766 );

    void OnClick()
    {
        AnimationContainer.animation.Play( animationName );
    }
}
