/*
 * Supplies the code tables and helpers for a DEFLATE-style coder. The static constructor fills the
 * fixed literal/length and distance code entries and builds FixedTree from them. Length and
 * distance values map to and from base codes plus extra bits. Symbol frequencies become
 * length-limited code lengths by sorting and package-merge, AssignCodes turns lengths into
 * canonical codes, and BuildTree turns code/length entries into a binary decoding tree.
 * RunLengthEncode packs a code-length sequence with the repeat symbols 16, 17 and 18, whose
 * extra-bit widths come from CodeLengthExtraBits.
 */
using System;

#nullable enable

namespace Compression
{
    internal sealed class HuffmanTables
    {
        /// <summary>
        /// Turns symbol weights into code lengths no longer than a limit; ComputeLengths is the
        /// entry point, with PackageMerge and Merge as helpers.
        /// </summary>
        private sealed class LengthCalculator
        {
            /// <summary>
            /// Returns one length per input weight, in the input's order; zero weights get length
            /// 0, a lone nonzero weight gets length 1, and two or more go through PackageMerge.
            /// Example: weights {0,5,1,1} with maxBits 2 sort to {0,1,1,5}, offset becomes 1,
            /// PackageMerge({1,1,5}) yields {2,2,1}, so the result is {0,1,2,2}.
            /// </summary>
            internal static int[] ComputeLengths(int[] weights, int maxBits)
            {
                // order starts as the identity permutation and is sorted alongside the copied
                // weights, so order[k] keeps the original index of the k-th smallest weight for
                // the scatter at the end.
                var order = new int[weights.Length];
                var sorted = new int[weights.Length];

                for (var g = 0; g < order.Length; g++)
                    order[g] = g;

                Array.Copy(weights, sorted, weights.Length);

                Array.Sort(sorted, order);

                // Zero weights sort to the front; offset counts them so they are dropped before
                // lengths are calculated and keep length 0.
                int offset;
                for (offset = 0; offset < sorted.Length; offset++)
                    if (sorted[offset] != 0)
                        break;

                var tempWeights = new int[sorted.Length - offset];
                Array.Copy(sorted, offset, tempWeights, 0, tempWeights.Length);

                int[] finalWeights;
                if (tempWeights.Length == 0)
                    finalWeights = new int[0];
                else if (tempWeights.Length == 1)
                    finalWeights = new[] { 1 };
                else
                    finalWeights = PackageMerge(tempWeights, maxBits);

                var lengths = new int[weights.Length];

                // finalWeights is in sorted order, so k + offset indexes order and recovers the
                // original symbol.
                for (var k = 0; k < finalWeights.Length; k++)
                    lengths[order[k + offset]] = finalWeights[k];

                return lengths;
            }

            /// <summary>
            /// Expects weights sorted ascending with at least two entries. levels[i] holds packages
            /// from level i-1 merged with the original weights; the backward pass selects the first
            /// 2*(count-1) items at the top level and walks down, adding one to a symbol's length
            /// each time it is selected. With {1,1,5} and maxBits 2 the levels are {1,1,5} and
            /// {1,1,2,5}; the top scan of 4 items picks 1, 1, 5 and one package, giving {1,1,1},
            /// then the 2 items {1,1} at level 0 raise this to {2,2,1}.
            /// </summary>
            private static int[] PackageMerge(int[] weights, int maxBits)
            {
                var count = weights.Length;
                // Each package sums an adjacent pair; an odd trailing weight is left out by the
                // integer division.
                var packages = new int[count / 2];

                for (var i = 0; i < packages.Length; i++)
                    packages[i] = weights[2 * i] + weights[2 * i + 1];

                var levels = new int[maxBits][];
                levels[0] = weights;

                for (var i = 1; i < maxBits; i++)
                {
                    var merged = Merge(packages, weights);
                    // Packages for the next level pair adjacent entries of this level's merged
                    // list, so each package stands for two items one level down.
                    packages = new int[merged.Length / 2];

                    for (var k = 0; k < packages.Length; k++)
                        packages[k] = merged[2 * k] + merged[2 * k + 1];

                    levels[i] = merged;
                }

                var lengths = new int[count];
                // count-1 pairs are needed at the top, so the first scan reads 2*(count-1) items.
                var active = count - 1;

                for (var i = maxBits - 1; i >= 0; i--)
                {
                    var row = levels[i];
                    var skipped = 0;
                    var taken = 0;
                    for (var s = 0; s < active * 2; s++)
                    {
                        // An item counts as an original symbol when it equals the next unclaimed
                        // weight; Merge places weights ahead of equal-valued packages, so symbols
                        // are matched before packages of the same value.
                        if (taken < weights.Length && weights[taken] == row[s])
                        {
                            lengths[taken]++;
                            taken++;
                        }
                        else
                        {
                            skipped++;
                        }
                    }

                    // Each skipped item is a package built from two items one level down, so the
                    // next scan reads twice that many.
                    active = skipped;
                }

                return lengths;
            }

            /// <summary>
            /// Merges two ascending arrays into one ascending array; on equal values the right-hand
            /// element goes first, which PackageMerge relies on to tell symbols from packages.
            /// </summary>
            private static int[] Merge(int[] left, int[] right)
            {
                var leftIndex = 0;
                var rightIndex = 0;
                var outIndex = 0;
                var result = new int[left.Length + right.Length];
                while (leftIndex < left.Length)
                {
                    if (rightIndex < right.Length && left[leftIndex] >= right[rightIndex])
                        result[outIndex++] = right[rightIndex++];
                    else
                        result[outIndex++] = left[leftIndex++];
                }

                while (rightIndex < right.Length)
                    result[outIndex++] = right[rightIndex++];

                return result;
            }
        }

        /// <summary>
        /// Pairs a symbol's code entry with the symbol index, held in Code, while BuildNode
        /// partitions leaves.
        /// </summary>
        private struct CodeLeaf
        {
            internal Pair Entry;
            internal ushort Code;
        }

        /// <summary>
        /// Fixed-code entries: First holds the code bits and Second the length; the static
        /// constructor fills them and ComputeCost and FixedTree read them.
        /// </summary>
        internal static Pair[] LitLenEntries = new Pair[288];
        internal static Pair[] DistEntries = new Pair[32];
        internal static HuffmanTree FixedTree;

        /// <summary>
        /// Order in which code-length code lengths are listed, with symbols 16 to 18 first.
        /// </summary>
        internal static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

        /// <summary>
        /// Base lengths for length codes 257 to 285, kept ascending so the binary search in
        /// FindLengthCode works; LengthExtraBits gives the matching extra-bit counts.
        /// </summary>
        internal static readonly int[] LengthBase =
        {
            3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
            35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
        };

        internal static readonly int[] LengthExtraBits = new int[29];

        internal static readonly int[] DistanceBase =
        {
            1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
            257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
        };

        internal static readonly int[] DistanceExtraBits = new int[30];

        /// <summary>
        /// Fills the extra-bit tables, then the fixed entries, then FixedTree, which must come last
        /// because it reads the finished entries.
        /// </summary>
        static HuffmanTables()
        {
            var extraBits = 0;
            // Length codes 8 to 27 gain one extra bit every four codes, from 1 at 8 to 11 up to 5
            // at 24 to 27; index 28 (length 258) and indexes below 8 stay 0.
            for (var k = 8; k < 28; k++)
            {
                if (k % 4 == 0)
                    extraBits++;

                LengthExtraBits[k] = extraBits;
            }

            extraBits = 0;
            // Distance codes gain one extra bit every two codes from index 4, from 1 at 4 and 5 up
            // to 13 at 28 and 29.
            for (var k = 4; k < 30; k++)
            {
                if (k % 2 == 0)
                    extraBits++;

                DistanceExtraBits[k] = extraBits;
            }

            // The four ranges give literal/length symbols 8-, 9-, 7- and 8-bit codes, each range
            // counting up from its own base bit pattern.
            for (var k = 0; k <= 143; k++)
            {
                LitLenEntries[k].First = 0b00110000 + k;
                LitLenEntries[k].Second = 8;
            }

            for (var k = 144; k <= 255; k++)
            {
                LitLenEntries[k].First = 0b110010000 + (k - 144);
                LitLenEntries[k].Second = 9;
            }

            for (var k = 256; k <= 279; k++)
            {
                LitLenEntries[k].First = 0b00000000 + (k - 256);
                LitLenEntries[k].Second = 7;
            }

            for (var k = 280; k <= 287; k++)
            {
                LitLenEntries[k].First = 0b11000000 + (k - 280);
                LitLenEntries[k].Second = 8;
            }

            // Every distance symbol uses a 5-bit code equal to its number.
            for (var k = 0; k <= 31; k++)
            {
                DistEntries[k].First = k;
                DistEntries[k].Second = 5;
            }

            FixedTree = BuildTrees(LitLenEntries, DistEntries);
        }

        /// <summary>
        /// Sums element-wise products over left's length, such as frequencies times code lengths
        /// for a bit count; right must be at least as long.
        /// </summary>
        internal static int DotProduct(int[] left, int[] right)
        {
            var sum = 0;
            for (var i = 0; i < left.Length; i++)
                sum += left[i] * right[i];

            return sum;
        }

        /// <summary>
        /// Bit count for the given frequencies under the fixed code, without extra bits; frequency
        /// arrays longer than 288 and 32 entries would index past the fixed tables.
        /// </summary>
        internal static int ComputeCost(int[] litLenFrequencies, int[] distFrequencies)
        {
            var cost = 0;
            for (var i = 0; i < litLenFrequencies.Length; i++)
                cost += litLenFrequencies[i] * LitLenEntries[i].Second;

            for (var j = 0; j < distFrequencies.Length; j++)
                cost += distFrequencies[j] * DistEntries[j].Second;

            return cost;
        }

        /// <summary>
        /// Wraps lengths in entries and gives them canonical codes through AssignCodes.
        /// </summary>
        internal static Pair[] BuildEntries(int[] lengths)
        {
            var res = new Pair[lengths.Length];
            for (var i = 0; i < lengths.Length; i++)
                res[i].Second = lengths[i];

            AssignCodes(res);
            return res;
        }

        /// <summary>
        /// Assigns canonical codes in place: t counts codes per length, u[b] becomes the first code
        /// of length b, and symbols of equal length take consecutive codes in index order; length-0
        /// entries get no code. Example: lengths {2,1,3,3} give t[1]=1, t[2]=1, t[3]=2, so u[1..3]
        /// = {0,2,6} and the codes are 2, 0, 6, 7. Reads entries[0], so the array must not be
        /// empty.
        /// </summary>
        internal static void AssignCodes(Pair[] entries)
        {
            var maxD = entries[0].Second;
            for (var i = 1; i < entries.Length; i++)
                if (maxD < entries[i].Second)
                    maxD = entries[i].Second;

            var t = new int[maxD + 1];
            for (var i = 0; i < entries.Length; i++)
                t[entries[i].Second]++;

            var u = new int[maxD + 1];
            var f = 0;
            for (var b = 1; b <= maxD; b++)
            {
                // t[0] counted unused symbols; clearing it keeps them from shifting the first
                // codes.
                t[0] = 0;
                // The first code of length b is the previous first code plus the count at length
                // b-1, shifted left one bit.
                f = (f + t[b - 1]) << 1;
                u[b] = f;
            }

            for (var i = 0; i < entries.Length; i++)
            {
                var d = entries[i].Second;
                if (d != 0)
                {
                    entries[i].First = u[d];
                    u[d] = u[d] + 1;
                }
            }
        }

        internal static HuffmanTree BuildTrees(Pair[] literals, Pair[] distances) => new() { LiteralRoot = BuildTree(literals), DistanceRoot = BuildTree(distances) };

        /// <summary>
        /// Builds a decoding tree from code entries, skipping zero-length symbols; each leaf keeps
        /// its symbol index.
        /// </summary>
        internal static TreeNode BuildTree(Pair[] entries)
        {
            var leaves = new CodeLeaf[entries.Length];
            var leafCount = 0;

            for (var symbol = 0; symbol < entries.Length; symbol++)
            {
                if (entries[symbol].Second <= 0)
                {
                    continue;
                }

                leaves[leafCount++] = new CodeLeaf
                {
                    Entry = entries[symbol],
                    Code = (ushort)symbol
                };
            }

            return BuildNode(leaves, leafCount, 0, 0);
        }

        /// <summary>
        /// Creates the node for the prefix code of length depth. An entry whose length equals depth
        /// and whose bits equal code makes this node a leaf, and no children are built below it;
        /// otherwise the leaves split on their next bit and recurse, 0 into Left and 1 into Right.
        /// </summary>
        private static TreeNode BuildNode(CodeLeaf[] leaves, int count, int code, int depth)
        {
            var node = new TreeNode();
            node.IsLeaf = false;
            var zeros = new CodeLeaf[count];
            var ones = new CodeLeaf[count];
            var zeroCount = 0;
            var oneCount = 0;
            for (var index = 0; index < count; index++)
            {
                var leaf = leaves[index];

                if (leaf.Entry.Second == depth && leaf.Entry.First == code)
                {
                    node.IsLeaf = true;
                    node.Symbol = leaf.Code;
                    continue;
                }

                // Reads the bit at position depth counted from the most significant end; for the
                // 3-bit code 110 at depth 1 that is (6 >> 1) & 1 = 1.
                var isZero = ((leaf.Entry.First >> (leaf.Entry.Second - depth - 1)) & 1) == 0;

                if (isZero)
                    zeros[zeroCount++] = leaf;
                else
                    ones[oneCount++] = leaf;
            }

            if (!node.IsLeaf)
            {
                if (zeroCount > 0) node.Left = BuildNode(zeros, zeroCount, code << 1, depth + 1);
                if (oneCount > 0) node.Right = BuildNode(ones, oneCount, (code << 1) | 1, depth + 1);
            }

            return node;
        }

        /// <summary>
        /// Inverse of FindLengthCode's table lookup; code must be 257 to 285.
        /// </summary>
        internal static void GetLengthBase(int code, out int baseLength, out int extraBits)
        {
            baseLength = LengthBase[code - 257];
            extraBits = LengthExtraBits[code - 257];
        }

        /// <summary>
        /// Picks the code whose base is the largest not above length; on a miss BinarySearch
        /// returns the complement of the insertion point, so ~i - 1 steps back to the previous
        /// base. Example: length 12 misses with insertion point 10 (base 13), i becomes 9, giving
        /// code 266, extraValue 1, extraBits 1; length 258 is found directly as code 285 with no
        /// extra bits.
        /// </summary>
        internal static void FindLengthCode(int length, out int code, out int extraValue, out int extraBits)
        {
            var i = Array.BinarySearch(LengthBase, length);
            if (i < 0)
                i = ~i - 1;

            code = i + 257;
            extraValue = length - LengthBase[i];
            extraBits = LengthExtraBits[i];
        }

        /// <summary>
        /// Same search over distances, with the code equal to the index. Example: distance 6 gives
        /// index 4, base 5, extraValue 1, extraBits 1.
        /// </summary>
        internal static void FindDistanceCode(int distance, out int code, out int extraValue, out int extraBits)
        {
            var index = Array.BinarySearch(DistanceBase, distance);
            if (index < 0)
                index = ~index - 1;

            code = index;
            extraValue = distance - DistanceBase[index];
            extraBits = DistanceExtraBits[index];
        }

        internal static int[] BuildCodeLengths(int[] frequencies, int maxBits) => LengthCalculator.ComputeLengths(frequencies, maxBits);

        /// <summary>
        /// Same as BuildCodeLengths with the limit fixed at 15 bits.
        /// </summary>
        internal static int[] LimitCodeLengths(int[] frequencies) => LengthCalculator.ComputeLengths(frequencies, 15);

        /// <summary>
        /// Extra-bit widths of repeat symbols 16, 17 and 18 in a code-length sequence; every other
        /// symbol has none.
        /// </summary>
        internal static int CodeLengthExtraBits(int symbol)
        {
            switch (symbol)
            {
                case 16:
                    return 2;
                case 17:
                    return 3;
                case 18:
                    return 7;
            }

            return 0;
        }

        /// <summary>
        /// Encodes count lengths starting at offset, with each repeat symbol followed by its extra
        /// value in the output. Zero runs of 3 to 10 become 17 with run-3, runs of 11 to 138 become
        /// 18 with run-11, and shorter zero runs are written as plain zeros. A nonzero length is
        /// written once, and 3 to 6 following repeats become 16 with run-3. Example: {5,5,5,5,5}
        /// gives 5, 16, 1.
        /// </summary>
        internal static int[] RunLengthEncode(int[] lengths, int offset, int count)
        {
            var output = new IntBuffer();

            for (var i = 0; i < count;)
            {
                if (lengths[offset + i] == 0)
                {
                    var run = 0;
                    // run counts the current zero first, so it is at least 1, and stops at 138,
                    // the most one 18 symbol can carry.
                    while (true)
                    {
                        run++;

                        if (i + run >= count || run >= 138)
                            break;

                        if (lengths[offset + i + run] != 0)
                            break;
                    }

                    if (run < 3)
                    {
                        if (run >= 1) output.Add(0);
                        if (run >= 2) output.Add(0);
                    }
                    else if (run < 11)
                    {
                        output.Add(17);
                        output.Add(run - 3);
                    }
                    else
                    {
                        output.Add(18);
                        output.Add(run - 11);
                    }

                    i += run;
                }
                else
                {
                    var val = lengths[offset + i++];
                    output.Add(val);

                    // At most 6 repeats are gathered, the most one 16 can carry; with fewer than 3
                    // they are not consumed, so later iterations write them as plain values.
                    var run = 0;
                    while (true)
                    {
                        if (i + run >= count || run >= 6)
                            break;

                        if (lengths[offset + i + run] != val)
                            break;

                        run++;
                    }

                    if (run >= 3)
                    {
                        output.Add(16);
                        output.Add(run - 3);
                        i += run;
                    }
                }
            }

            return output.ToArray();
        }
    }
}
