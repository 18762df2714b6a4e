/*
 * Zlib compression strategies: default, filtered, or Huffman only.
 */
namespace HTTP.Zlib
{
    public enum CompressionStrategy
    {
        DEFAULT,
        FILTERED,
        HUFFMAN_ONLY
    }
}
