/*
 * Prompts the user to re-enter MetaTrader connection details, pre-filled from the account reported
 * by MetaTraderManager at construction. The Save command checks that user and password are filled,
 * writes server, company and numeric user into SettingsManager.Options, stores the password
 * through CredentialManager, then saves settings and raises OnClose. The Later command only raises
 * OnClose, so nothing is persisted. The owning window listens to OnClose to shut itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Bot.Resources;
using WellaVo.Command;
using WellaVo.Model.Enums;
using WellaVo.Managers;
using MetaTraderManager = MetatraderApi.MetaTraderManager;
using WellaVo.Settings;
using WellaVo.Utils;
using MahApps.Metro.Controls.Dialogs;

namespace WellaVo.ViewModel
{
    /// <summary>
    /// View model for updating the metatrader connection.
    /// </summary>
    [SuppressMessage("ReSharper", "MergeConditionalExpression")]
    public class UpdateMetatraderViewModel : INotifyPropertyChanged
    {
        #region Constructors

        public UpdateMetatraderViewModel(IDialogCoordinator dialogCoordinator)
        {
            // User goes through its setter and raises PropertyChanged, though no handler can be
            // attached yet inside the constructor; the other values are written straight to their
            // fields.
            User = MetaTraderManager.GetAccountNumber();
            m_dialogCoordinator = dialogCoordinator;
            m_company = MetaTraderManager.AccountCompanyName();
            m_host = MetaTraderManager.GetAccountServer();
        }

        #endregion

        #region Public events

        /// <summary>
        /// Event for closing the <see cref="UpdateMetatraderWindow"/> window.
        /// </summary>
        public event Action OnClose;

        /// <summary>
        /// Event for UI binding
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private fields

        private readonly IDialogCoordinator m_dialogCoordinator;
        private string m_company;
        private string m_host;
        private ICommand m_laterCommand;
        private string m_password;
        private ICommand m_saveCommand;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private string m_user;
        private ICommand m_openRoadmapCommand;

        #endregion

        #region Public properties and indexers

        public string Company
        {
            get => m_company;
            set
            {
                m_company = value;
                OnPropertyChanged();
            }
        }
        public string Host
        {
            get => m_host;
            set
            {
                m_host = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Each command is built on first access and cached, so every binding reads the same
        /// instance.
        /// </summary>
        public ICommand LaterCommand => m_laterCommand ?? (m_laterCommand = new CommandHandler(LaterCommandAction));
        public string Password
        {
            get => m_password;
            set
            {
                m_password = value;
                OnPropertyChanged();
            }
        }
        public ICommand SaveCommand => m_saveCommand ?? (m_saveCommand = new CommandHandler(SaveCommandAction));
        public ICommand OpenRoadmapCommand => m_openRoadmapCommand ?? (m_openRoadmapCommand = new CommandHandler(OpenRoadmapCommandAction));

        /// <summary>
        /// MetaTrader user name
        /// </summary>
        public string User
        {
            get => m_user;
            set
            {
                m_user = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Event for bindable properties called each time a property shanged.
        /// </summary>
        /// <param name="propertyName"></param>
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void LaterCommandAction()
        {
            // Nothing is saved here, so UpgradeMetatraderDone keeps its previous value.
            OnClose?.Invoke();
        }

        private static void OpenRoadmapCommandAction()
        {
            // Every language other than French falls through to the English link; UseShellExecute
            // lets the shell pick the handler for the target.
            if (SettingsManager.Options.LocalizationLanguage == Language.French)
            {
                Process.Start(new ProcessStartInfo(Const.ROADMAP_BLOG_FR) { UseShellExecute = true });
            }
            else
            {
                Process.Start(new ProcessStartInfo(Const.ROADMAP_BLOG_EN) { UseShellExecute = true });
            }
        }
        private void SaveCommandAction()
        {
            // Only User and Password are required; an empty Host or Company is saved as is. The
            // dialog call is not awaited, so the method returns while the message is still shown.
            if (string.IsNullOrEmpty(User) || string.IsNullOrEmpty(Password))
            {
                m_dialogCoordinator.ShowMessageAsync(this, 
                    UIResources.lblError, 
                    UIResources.msgAllFieldMustBeFill, 
                    MessageDialogStyle.Affirmative);
                return;
            }
          
            SettingsManager.Options.MetatraderServer = Host;
            SettingsManager.Options.MetatraderCompany = Company;
            // A User that is not a whole number within long range, such as "abc" or
            // "99999999999999999999", leaves the stored MetatraderUser unchanged while the rest of
            // the save goes on.
            if (long.TryParse(User, out long value))
            {
                SettingsManager.Options.MetatraderUser = value;
            }

            // The upgrade flag records whether storing the password succeeded; when it returns
            // false the settings are still saved and the window still closes.
            SettingsManager.Options.UpgradeMetatraderDone = CredentialManager.TryStorePassword(Const.METATRADER_PASS, Password);
            SettingsManager.SaveSettings();
            OnClose?.Invoke();
        }
        #endregion
    }
}
