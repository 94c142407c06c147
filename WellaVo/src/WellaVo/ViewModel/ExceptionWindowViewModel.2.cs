/*
 * Backs an error window: it holds the exception to show and raises PropertyChanged when that
 * exception is replaced. Both commands raise OnCloseWindows. The send-report command also passes
 * the exception to UIManager to open the support message form.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Managers;
using Newtonsoft.Json;

namespace WellaVo.ViewModel
{
    public class ExceptionWindowViewModel : INotifyPropertyChanged
    {
        #region Fields

        private ICommand _closeCommand;
        private Exception _exception;
        private ICommand _sendErrorReportCommand;

        #endregion

        #region Event Handlers

        public event Action OnCloseWindows;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Created on first access and reused after that, like the other command.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ??= new CommandHandler(CloseExecute);

        public Exception Exception
        {
            get => _exception;
            set
            {
                _exception = value;
                // The name is passed explicitly here, so CallerMemberName is not relied on.
                OnPropertyChanged(nameof(Exception));
            }
        }

        public ICommand SendErrorReportCommand => _sendErrorReportCommand ??= new CommandHandler(SendErrorReportExecute);

        #endregion

        #region Methods

        private void CloseExecute() => OnCloseWindows?.Invoke();

        private void OnPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private void SendErrorReportExecute()
        {
            OnCloseWindows?.Invoke();

            // Runs after the close event, so the support form opens with the exception this view
            // model still holds.
            UIManager.ShowSendMessageToSupport(Exception);
        }

        #endregion
    }
}
