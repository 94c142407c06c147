/*
 * Holds EULA text and an accepted flag for binding, notifying on each set, and exposes accept and
 * deny commands that only raise OnAccept or OnDeny; nothing here changes Accepted.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using WellaVo.Command;

namespace WellaVo.ViewModel.Views
{
    public class GenericEULAViewModel : INotifyPropertyChanged
    {
        private string eula;
        public event Action OnAccept;
        public event Action OnDeny;

        /// <summary>
        /// Built on first read and cached, so later reads return the same instance.
        /// </summary>
        public ICommand OnDenyCommand { get { if (onDenyCommand == null) { onDenyCommand = new CommandHandler(OnDenyImplementation); } return onDenyCommand; } }
        public ICommand OnAcceptCommand { get { if (onAcceptCommand == null) { onAcceptCommand = new CommandHandler(OnAcceptImplementation); } return onAcceptCommand; } }
        private ICommand onAcceptCommand;
        private ICommand onDenyCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public string EULA { get => eula; set { eula = value; this.OnPropertyChanged(); } }
        /// <summary>
        /// Notifies even when the value is unchanged.
        /// </summary>
        public bool Accepted { get => accepted; set { accepted = value; this.OnPropertyChanged(); } }
        private bool accepted;

        /// <param name="eula"></param>
        public GenericEULAViewModel(string eula)
        {
            // Sets the field directly, so construction raises no PropertyChanged.
            this.eula = eula;
        }

        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy keeps the null check and the call on one delegate; CallerMemberName
            // supplies "EULA" or "Accepted" from the setters.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnDenyImplementation()
        {
            // With no subscribers the command does nothing.
            Action toCall = OnDeny;
            if (toCall == null) return;
            toCall();
        }

        private void OnAcceptImplementation()
        {
            Action toCall = OnAccept;
            if (toCall == null) return;
            toCall();
        }
    }
}
