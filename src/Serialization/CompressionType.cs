/*
 * Compression choices: BZip, GZip, or None as the last value.
 */
namespace Serialization
{
    public enum CompressionType
    {
        BZip,
        GZip,
        None
    }
}
