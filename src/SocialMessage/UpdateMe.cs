/*
 * Holds UpdateMe, an empty sealed class with no fields or methods.
 */
namespace SocialMessage
{
    public sealed class UpdateMe
    {
    }
}
