/*
 * Decoding tree node: Left follows a 0 bit, Right a 1 bit, and Symbol means something only on
 * leaves.
 */
#nullable enable

namespace Compression
{
    internal sealed class TreeNode
    {
        internal bool IsLeaf;
        internal ushort Symbol;
        internal TreeNode? Left;
        internal TreeNode? Right;

        public TreeNode()
        {
        }
    }
}
