/*
 * Holds the literal/length and distance decoding tree roots, both set by BuildTrees.
 */
#nullable enable

namespace Compression
{
    internal sealed class HuffmanTree
    {
        internal TreeNode LiteralRoot = null!;
        internal TreeNode DistanceRoot = null!;

        public HuffmanTree()
        {
        }
    }
}
