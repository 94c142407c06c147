/*
 * Wraps a TDLib file as an id and a local path. A null file yields an empty photo with ID 0 and a
 * null path.
 */
namespace TelegramWrapper.Model
{
    public class IPhoto
    {
        public int ID { get; set; }
        public string LocalPath { get; set; }
        public static IPhoto FromFile(Telegram.Td.Api.File file)
        {
            IPhoto resFile = new IPhoto();

            if (file == null)
                return resFile;

            resFile.ID = file.Id;
            resFile.LocalPath = file.Local.Path;

            return resFile;
        }
    }
}
