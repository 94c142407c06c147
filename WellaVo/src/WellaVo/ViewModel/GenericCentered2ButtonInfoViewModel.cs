/*
 * Holds the fixed texts and second-button visibility of a two-button pop-up. Each click runs the
 * matching action and then raises OnClose for whatever subscribed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using WellaVo.Command;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// A centred pop-up with a title, a message and two buttons. Each button runs its action, when
    /// one is given, then closes the pop-up through OnClose; the second button shows only when asked.
    /// </summary>
    public class GenericCentered2ButtonInfoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Either action may be null; its command then only raises OnClose.
        /// </summary>
        private readonly Action firstAction;
        private readonly Action secondAction;
        private ICommand firstCommand;
        private ICommand secondCommand;

        /// <summary>
        /// Everything is set once here, and the properties are get-only, so bindings read each
        /// value once.
        /// </summary>
        public GenericCentered2ButtonInfoViewModel(string title, string message, string firstButtonText, string secondButtonText,
            Action firstAction, Action secondAction, bool showSecondButton)
        {
            Title = title;
            Message = message;
            FirstButtonText = firstButtonText;
            SecondButtonText = secondButtonText;
            this.firstAction = firstAction;
            this.secondAction = secondAction;
            // Collapsed rather than Hidden, so an absent second button takes no layout space.
            SecondButtonVisibility = showSecondButton ? Visibility.Visible : Visibility.Collapsed;
        }

        public event Action OnClose;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; }

        public string Message { get; }

        public string FirstButtonText { get; }

        public string SecondButtonText { get; }

        public Visibility SecondButtonVisibility { get; }

        /// <summary>
        /// Each command is built on first read and cached, so bindings always get the same
        /// instance. The action runs before OnClose, so an exception thrown by the action leaves
        /// the pop-up open.
        /// </summary>
        public ICommand FirstCommand => firstCommand ??= new CommandHandler(() =>
        {
            firstAction?.Invoke();
            OnClose?.Invoke();
        });

        public ICommand SecondCommand => secondCommand ??= new CommandHandler(() =>
        {
            secondAction?.Invoke();
            OnClose?.Invoke();
        });

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
