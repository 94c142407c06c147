using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using WellaVo.Managers;

namespace WellaVo.ViewModel.Views
{
    /// <summary>
    /// Backs the tutorial's picture page. A path that is empty or names no file shows no picture.
    /// </summary>
    public class ImageViewModel : INotifyPropertyChanged
    {
        public ImageViewModel(string imagePath)
        {
            ImagePath = imagePath;
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                Image = ImageManager.Convert(Path.GetFullPath(imagePath));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ImagePath { get; }

        public ImageSource Image { get; }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
