/*
 * Growable int list starting at 16 slots and doubling when full; RunLengthEncode collects output
 * here and ToArray copies out the used part.
 */
using System;

namespace Compression
{
    internal class IntBuffer
    {
        private int[] items;
        private int count;
        public int Count { get => count; }
        public IntBuffer() => this.items = new int[16];
        /// <summary>
        /// Returns the index the value was stored at.
        /// </summary>
        public int Add(int value)
        {
            if (this.count == this.items.Length)
            {
                var pick = new int[this.count * 2];
                System.Array.Copy(this.items, 0, pick, 0, this.count);
                this.items = pick;
            }

            this.items[this.count] = value;
            return this.count++;
        }

        public int[] ToArray()
        {
            var result = new int[this.count];
            System.Array.Copy(this.items, 0, result, 0, this.count);
            return result;
        }

        /// <summary>
        /// Reads the backing array directly; only indexes below Count hold added values.
        /// </summary>
        public int this[int index] { get => this.items[index]; }
    }
}
