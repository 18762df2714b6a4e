/*
 * Direction of a zlib stream: compress or decompress.
 */
namespace HTTP.Zlib
{
    public enum CompressionMode
    {
        Compress,
        Decompress
    }
}
