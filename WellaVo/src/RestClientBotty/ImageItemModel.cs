/*
 * Holds raw image bytes together with accompanying text.
 */
namespace RestClientBotty
{
    public class ImageItemModel
    {
        public byte[] Data { get; set; }

        public string Text { get; set; }
    }
}
