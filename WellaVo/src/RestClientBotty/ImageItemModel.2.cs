/*
 * Holds raw bytes in Data alongside a Text string; both start null.
 */
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class ImageItemModel
    {
        public byte[] Data { get; set; } 
        public string Text { get; set; } 
    }
}
