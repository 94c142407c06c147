using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using WellaVo.Managers;

namespace WellaVo.ViewModel.Views
{
    /// <summary>
    /// Backs the tutorial's picture page. A relative path is taken beside the program; a path
    /// that is empty or names no file shows no picture.
    /// </summary>
    public class ImageViewModel : INotifyPropertyChanged
    {
        public ImageViewModel(string imagePath)
        {
            ImagePath = string.IsNullOrEmpty(imagePath) ? imagePath : Path.Combine(AppContext.BaseDirectory, imagePath);
            if (!string.IsNullOrEmpty(ImagePath) && File.Exists(ImagePath))
                Image = ImageManager.Convert(Path.GetFullPath(ImagePath));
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
