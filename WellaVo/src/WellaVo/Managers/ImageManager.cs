/*
 * Turns GDI+ bitmaps and image URIs into fully loaded WPF BitmapImages, lazily builds one reusable
 * brush from an application icon, and renders initials avatars. GetAvatarImage picks a background
 * from the palette using the sum of the name's character codes, draws up to two letters into a new
 * Bitmap, and hands it to Convert(Bitmap), which takes ownership and disposes it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WellaVo.Managers;

public static class ImageManager
{
    private static ImageBrush _searchBarImage;
    
    /// <summary>
    /// Built on first read and then the same brush instance is returned every time.
    /// </summary>
    public static ImageBrush SearchBarImage => _searchBarImage ??= new()
    {
        ImageSource = new BitmapImage(new Uri("pack://application:,,,/Botty.ico")),
        AlignmentX = AlignmentX.Left,
        Stretch = Stretch.None
    };

    private static readonly string[] Colors =
    [ 
        "#1d6ee7", "#e74d42", "#4df351", "#d58b2d", "#543dea", "#8f4bc7", "#218a2e",
        "#8fd806", "#f880a0", "#1fded7", "#f67e08", "#dba41d", "#12c2a5", "#f95bf2",
        "#f03820", "#0945D4", "#00bfff", "#21b89b"
    ];

    public static BitmapImage Convert(Bitmap src)
    {
        BitmapImage bitmapImage = null;
        using MemoryStream memory = new();
        
        // PNG keeps the pixels lossless; the stream must be rewound before decoding or the decoder
        // would start reading at the end.
        src.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
        memory.Position = 0;
                
        bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        bitmapImage.StreamSource = memory;
        // OnLoad makes EndInit decode all pixels immediately, so the image stays usable after the
        // memory stream is disposed at the end of the method.
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.EndInit();
        // The source bitmap is disposed here, so callers must not touch it after this call.
        src.Dispose();

        return bitmapImage;
    }
    
    public static BitmapImage Convert(string uri)
    {
        BitmapImage ret = new BitmapImage();
        ret.BeginInit();
        // OnLoad reads the whole image into memory during EndInit; the Uri constructor throws for
        // a relative path.
        ret.CacheOption = BitmapCacheOption.OnLoad;
        ret.UriSource = new Uri(uri);
        ret.EndInit();
        return ret;
    }

    public static BitmapImage GetAvatarImage(string displayName, int size)
    {
        StringFormat format;
        Font font;
        Graphics graphics;

        // A null name throws here; an empty name gives index 0 and no text. Example: "Al" sums to
        // 65 + 108 = 173, and 173 % 18 = 11 selects "#dba41d".
        string creditentials = Colors[displayName!.Sum(c => (int)c) % Colors.Length];
        string text = string.Empty;

        if (!string.IsNullOrEmpty(displayName))
        {
            string[] creds = displayName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // Two or more words give the first letters of the first two words ("ann lee" becomes
            // "AL"); a single word gives its first one or two characters ("bob" becomes "BO").
            switch (creds.Length)
            {
                case > 2:
                    text = string.Format("{0}{1}", creds[0][0], creds[1][0]).ToUpper();
                    break;

                default:
                {
                    if (creds.Length is >= 2 and <= 3)
                        text = string.Format("{0}{1}", creds[0][0], creds[1][0]).ToUpper();
                    else if (displayName.Length == 1)
                        text = string.Format("{0}", displayName[0]).ToUpper();
                    else
                        text = string.Format("{0}{1}", displayName[0], displayName[1]).ToUpper();

                    break;
                }
            }
        }

        Bitmap objBitmap = new(size, size);
        using Graphics graphic = Graphics.FromImage(objBitmap);
        System.Drawing.Color backColor = ColorTranslator.FromHtml("#" + creditentials.TrimStart('#'));
        
        graphic.Clear(backColor);

        format = new()
        {
            LineAlignment = StringAlignment.Center,
            Alignment = StringAlignment.Center
        };
        
        // Glyph height is two thirds of the avatar size in pixels.
        font = new Font("Arial", size / 1.5f, FontStyle.Bold, GraphicsUnit.Pixel);
        graphics = Graphics.FromImage(objBitmap);

        using (System.Drawing.Brush brush = new SolidBrush(backColor))
        {
            graphic.FillEllipse(brush, 0, 0, size - 1, size - 1);
        }

        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        // Text is centered in a rectangle shifted 2 pixels right and down.
        graphics.DrawString(text, font, System.Drawing.Brushes.White, new RectangleF(2, 2, size, size), format);

        graphics.Flush();
        font.Dispose();

        return Convert(objBitmap);
    }
}
