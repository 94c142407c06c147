/*
 * Declares a plain mutable holder for two integers, visible only within its assembly.
 */
namespace Compression
{
    internal struct Pair
    {
        public int First;
        public int Second;
    }
}
