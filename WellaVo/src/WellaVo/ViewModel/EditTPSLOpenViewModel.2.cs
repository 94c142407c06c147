/*
 * Holds the editable list of pair entries for a take-profit/stop-loss settings window and saves it
 * back on command. Save turns each entry into a new PairModel and replaces the whole stored list
 * in SettingsManager.Options. It then writes the settings and raises OnCloseWindows so the window
 * can close.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using WellaVo.Command;
using WellaVo.Model;
using WellaVo.Settings;
using Newtonsoft.Json;
using RestClientBotty;

namespace WellaVo.ViewModel
{
    public class EditTPSLOpenViewModel : INotifyPropertyChanged
    {
        #region Fields

        private ObservableCollection<PairModelViewModel> _pairModelList;

        private ICommand _saveCommand;

        #endregion

        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action OnCloseWindows;

        #endregion

        #region Properties

        /// <summary>
        /// Получает, устанавливает данные
        /// </summary>
        public ObservableCollection<PairModelViewModel> PairModelList
        {
            get => _pairModelList;
            // The setter raises no PropertyChanged, so a bound view keeps showing the old
            // collection if a new one is assigned after binding.
            set => _pairModelList = value;
        }

        /// <summary>
        /// Команда сохранения настроек
        /// </summary>
        public ICommand SaveCommand => this._saveCommand ??= new CommandHandler(Save);

        #endregion

        #region Methods

        /// <summary>
        /// Указание, о нужности обновления данных
        /// </summary>
        /// <param name="propertyName">Указатель имени свойство, что изменилось</param>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Save()
        {
            // PairModelList must be assigned before the command runs. Entries removed from it also
            // vanish from the saved settings, because the array is replaced as a whole. IsOn picks
            // the action: true gives Sell, false gives Buy.
            SettingsManager.Options.PairModelList = PairModelList.Select(a => new PairModel(
                a.Symbol,
                a.Description,
                a.Enabled,
                a.GetLots,
                a.AllowUniqueActionType,
                a.IsOn ? ActionType.Sell : ActionType.Buy,
                a.GetTpOpen,
                a.GetSlOpen, a.TpSlOpenSet)).ToArray();
            // Runs after the assignment above, so the new list is what gets written.
            SettingsManager.SaveSettings();

            // Raised only after saving, so a listener that closes the window cannot stop the
            // write.
            OnCloseWindows?.Invoke();
        }

        #endregion
    }
}
