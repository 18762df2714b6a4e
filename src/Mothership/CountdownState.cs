/*
 * Countdown colour states white, amber and red, with NOT_SET as the highest value.
 */
namespace Mothership
{
    public enum CountdownState
    {
        WHITE,
        AMBER,
        RED,
        NOT_SET
    }
}
