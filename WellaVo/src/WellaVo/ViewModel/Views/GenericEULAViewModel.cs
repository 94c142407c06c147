/*
 * View model for an agreement screen. It holds the agreement text and an accepted flag, and raises
 * PropertyChanged on each set so that bound views refresh. Its accept and deny commands are
 * created lazily and wrap private methods that invoke the handlers attached through OnAccept or
 * OnDeny; with none attached, those methods do nothing.
 */
using WellaVo.Command;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace WellaVo.ViewModel.Views
{
    public class GenericEULAViewModel : INotifyPropertyChanged
    {
        #region Private Fields
        private string eula;
        /// <summary>
        /// Backing delegates for the two custom events; they stay null until a handler is added.
        /// </summary>
        private Action acceptAction;
        private Action denyAction;
        /// <summary>
        /// Cached by the ??= in the command properties, so every read after the first returns the
        /// same instance.
        /// </summary>
        private ICommand onAcceptCommand;
        private ICommand onDenyCommand;
        #endregion

        #region Constructors
        public GenericEULAViewModel(string eula)
        {
            // Assigns the field directly, so no PropertyChanged is raised during construction.
            this.eula = eula;
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Adding the same handler twice makes it run twice; each removal takes off one occurrence.
        /// </summary>
        public event Action OnAccept { add => acceptAction += value; remove => acceptAction -= value; }
        public event Action OnDeny { add => denyAction += value; remove => denyAction -= value; }
        #endregion

        #region Public Properties
        public ICommand OnDenyCommand => onDenyCommand ??= new CommandHandler(OnDenyAction);
        public ICommand OnAcceptCommand => onAcceptCommand ??= new CommandHandler(OnAcceptAction);
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        public string EULA
        {
            get => eula;
            set
            {
                eula = value;
                // Raised even when the new value equals the old one.
                OnPropertyChanged(nameof(EULA));
            }
        }
        public bool Accepted
        {
            get => accepted;
            set
            {
                accepted = value;
                OnPropertyChanged(nameof(Accepted));
            }
        }
        #endregion

        #region Private Fields
        private bool accepted = false;
        #endregion

        #region On Property Changed
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no listeners there is nothing to notify.
            if (PropertyChanged == null)
                return;
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Hidden strings
        /// <summary>
        /// Reads one of the program's hidden strings by id. Its table is not in the tree; the
        /// HiddenStrings stand-in answers a marker that names the id.
        /// </summary>
        public static string azj(int id) => global::a.e.ciz(id);
        #endregion

        #region Private Methods

        private void OnDenyAction()
        {
            // Copying to a local means the null check and the call use the same delegate list.
            Action denyAction = this.denyAction;
            denyAction?.Invoke();
        }

        private void OnAcceptAction()
        {
            Action acceptAction = this.acceptAction;
            acceptAction?.Invoke();
        }
        #endregion
    }
}
