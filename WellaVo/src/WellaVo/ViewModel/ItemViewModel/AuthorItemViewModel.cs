using WellaVo.Model;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WellaVo.ViewModel.ItemViewModel
{
    /// <summary>
    /// One author (signature) of a chat in the forward settings. The check box state is copied back
    /// to the model when the settings are saved.
    /// </summary>
    public class AuthorItemViewModel : INotifyPropertyChanged
    {
        public readonly AuthorTelegramItem AuthorTelegramItem;
        private bool isChecked;

        public AuthorItemViewModel(AuthorTelegramItem authorTelegramItem)
        {
            AuthorTelegramItem = authorTelegramItem;
            isChecked = authorTelegramItem.IsEnabled;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string AuthorName => AuthorTelegramItem.AuthorName;

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
