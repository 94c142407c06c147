/*
 * Builds WPF image objects: a search-bar brush from a packed resource, created on first read and
 * then cached, conversions of GDI+ bitmaps or URIs to fully loaded BitmapImages, and generated
 * letter avatars. GetAvatarImage picks a background color from the display name's character codes,
 * derives one or two uppercase initials, and draws them centered on a square GDI+ bitmap. It then
 * hands that bitmap to Convert(Bitmap), which encodes it as PNG in memory and disposes the source.
 */
using WellaVo.Helper;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace WellaVo.Managers
{
    public static class ImageManager
    {
        private static System.Windows.Media.ImageBrush searchBarImage;

        /// <summary>
        /// Hex RGB values without the leading '#'. GetAvatarImage indexes into this list by the
        /// name's character sum, so the same name always gets the same color.
        /// </summary>
        private static readonly string[] avatarColors = new string[18]
            {
                "1abc9c",
                "2ecc71",
                "3498db",
                "9b59b6",
                "e91e63",
                "2196f3",
                "e67e22",
                "e74c3c",
                "ab47bc",
                "00bcd4",
                "95a5a6",
                "f39c12",
                "1bc6a6",
                "82b92e",
                "1c9ce2",
                "8f5cbd",
                "d6316a",
                "0da5ec"
            };

        public static System.Windows.Media.ImageBrush SearchBarImage
        {
            get
            {
                // The brush is built once and the same instance is returned on every later read.
                if (searchBarImage == null)
                {
                    searchBarImage = new System.Windows.Media.ImageBrush();
                    searchBarImage.ImageSource = new BitmapImage(new Uri(@"pack://*,component/Resources/Images/toolbarsearch.png"));
                    searchBarImage.AlignmentX = System.Windows.Media.AlignmentX.Left;
                    // With Stretch.None and left alignment, the icon is drawn at its natural size
                    // against the left edge of the painted area.
                    searchBarImage.Stretch = System.Windows.Media.Stretch.None;
                }
                return searchBarImage;
            }
        }

        /// <summary>
        /// The source bitmap is disposed here, so callers must not use it after the call.
        /// </summary>
        public static BitmapImage Convert(Bitmap src)
        {
            using MemoryStream ms = new MemoryStream();
            ((System.Drawing.Bitmap)src).Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // Saving leaves the stream position at the end, so it is rewound before WPF reads from
            // it.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            image.StreamSource = ms;
            // OnLoad decodes the whole image during EndInit, so the image stays valid after the
            // using block disposes the stream.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            src.Dispose();
            return image;
        }

        /// <summary>
        /// new Uri(string) accepts only absolute URIs and throws on relative ones. OnLoad reads the
        /// image completely during EndInit.
        /// </summary>
        public static BitmapImage Convert(string uri)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(uri);
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }

        public static BitmapImage GetAvatarImage(string displayName, int size)
        {
            string[] colorValues = avatarColors;
            // The character codes are summed modulo 18. For example, "Al" gives 65 + 108 = 173,
            // and 173 % 18 = 11, which selects "f39c12". An empty name sums to 0 and gets the
            // first color; a null name throws here, before the empty check below.
            var color = colorValues[displayName.Sum(a => a) % avatarColors.Length];
            var avatar = string.Empty;
            if (!string.IsNullOrEmpty(displayName))
            {
                // Empty entries are dropped, so repeated spaces do not produce blank words. "john
                // smith" gives "JS".
                var names = displayName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (names.Length >= 2)
                {
                    avatar = string.Format("{0}{1}", names[0][0], names[1][0]).ToUpper();
                }
                else
                {
                    // Single-word names take their initials from the raw string: "a" gives "A" and
                    // "anna" gives "AN".
                    if (displayName.Length == 1)
                    {
                        avatar = string.Format("{0}", displayName[0]).ToUpper();
                    }
                    else
                    {
                        avatar = string.Format("{0}{1}", displayName[0], displayName[1]).ToUpper();
                    }
                }
            }
            // The size must be positive, or the Bitmap constructor throws. Ownership of the bitmap
            // passes to Convert, which disposes it.
            Bitmap Home = new Bitmap(size, size);
            using (Graphics gh = Graphics.FromImage(Home))
            {
                var Color = ColorTranslator.FromHtml(string.Concat("#", color));
                StringFormat StrFormat = new StringFormat();
                StrFormat.Alignment = StringAlignment.Center;
                StrFormat.LineAlignment = StringAlignment.Center;
                // The font is at most 80 pixels and shrinks with the requested size so small sizes
                // still fit the initials.
                using Font Fnt = new Font("Arial", Math.Min(80f, size / 2f), System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
                // The whole square is filled with the chosen color before the same-colored circle
                // is drawn, so the background comes out as a solid square.
                gh.Clear(Color);
                // This second Graphics on the same bitmap carries the antialiasing and text
                // settings; those settings do not touch gh.
                using (Graphics graph = Graphics.FromImage(Home))
                {
                    using (SolidBrush sb = new SolidBrush(Color))
                    {
                        // Using size - 1 keeps the circle's right and bottom edges inside the
                        // bitmap.
                        gh.FillEllipse(sb, 0, 0, size - 1, size - 1);
                    }
                    graph.SmoothingMode = SmoothingMode.AntiAlias;
                    graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    // The text is centered on both axes in a rectangle shifted by one pixel. The
                    // font is half the size, capped at 80: size 100 gives 50 px, and size 200
                    // gives 80 px.
                    graph.DrawString(avatar, Fnt, System.Drawing.Brushes.White, new RectangleF(1, 1, size, size), StrFormat);
                    graph.Flush();
                }
            }
            return Convert(Home);
        }
    }
}
