/*
 * Serialization format: XML as the zero default, or binary.
 */
namespace Serialization
{
    public enum SerializationType
    {
        XML,
        Binary
    }
}
