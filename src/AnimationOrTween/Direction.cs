/*
 * Play direction valued -1 for reverse, 0 for toggle and 1 for forward, so it can serve as a sign.
 */
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }
}
