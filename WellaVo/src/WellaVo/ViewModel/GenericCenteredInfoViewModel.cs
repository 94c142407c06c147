using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// A centred pop-up with a title and a message. OK answers true and Cancel false; either
    /// closes the pop-up through OnClose.
    /// </summary>
    public class GenericCenteredInfoViewModel : INotifyPropertyChanged
    {
        private ICommand okCommand;
        private ICommand cancelCommand;

        public GenericCenteredInfoViewModel(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public event Action<bool> OnClose;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; }

        public string Message { get; }

        public ICommand OkCommand => okCommand ??= new CommandHandler(() => OnClose?.Invoke(true));

        public ICommand CancelCommand => cancelCommand ??= new CommandHandler(() => OnClose?.Invoke(false));

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
