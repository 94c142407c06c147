/*
 * Wraps a TDLib file as its id and local path; a null file yields ID 0 and a null path.
 */
using Telegram.Td.Api;

namespace TelegramWrapper.Model
{
    public class IPhoto
    {
        public int ID { get; set; }
        public string LocalPath { get; set; }

        public static IPhoto FromFile(File file)
        {
            IPhoto iPhoto = new IPhoto();

            if (file == null)
            {
                return iPhoto;
            }

            iPhoto.ID = file.Id;
            // Local must be non-null; the path is copied as reported, even when empty.
            iPhoto.LocalPath = file.Local.Path;

            return iPhoto;
        }
    }
}
