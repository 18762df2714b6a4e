/*
 * Slides a shared category indicator to the hovered button's height over 0.3 seconds with a sine
 * ease-out, keeping the indicator's x and z.
 */
using UnityEngine;
using Holoville.HOTween;

public sealed class CubeSelectorCategoryButton : MonoBehaviour
{
    public CubeCategory categoryType;
    public CubeSelectorLayout cubeSelectorLayout;

    public GameObject categoryIndicator;

    /// <summary>
    /// Static, so all buttons share one tween. A new hover first completes any running tween,
    /// snapping the indicator to its previous target.
    /// </summary>
    static Tweener tweener;

    void OnHover( bool isOver )
    {
        if ( isOver )
        {
            if ( tweener != null && !tweener.isComplete )
            {
                tweener.Complete();
            }
            Vector3 nexPosition = new Vector3();
            nexPosition = categoryIndicator.transform.position;
            nexPosition.y = this.transform.position.y;
            var tweenParams = new TweenParms();
            tweenParams.Prop( StringResolver.ResolveString( 85313575 ), nexPosition );
            tweenParams.Ease( EaseType.EaseOutSine );
            tweener = HOTween.To( categoryIndicator.transform, 0.3f, tweenParams );
        }
    }
}
