/*
 * A dialog view model that edits the list of alias words for each modification type. The
 * constructor builds a working dictionary with an empty array for each of nine types, overlays
 * matching entries from the stored settings, fills the type list with display labels, and then
 * selects the starting type. Changing the selected label first writes the shown aliases back under
 * the previous type, then loads the list for the new one. The add and remove commands only change
 * AliasList; Save flushes the current list, replaces the settings dictionary, persists it and runs
 * the close callback.
 */
using WellaVo.Command;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using Bot.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public class EditSmartBottyModificationTypeViewModel : INotifyPropertyChanged
    {
        #region Fields & Properties

        /// <summary>
        /// Working copy of aliases per type. SaveAlias replaces whole arrays here rather than
        /// editing them, and Save hands this dictionary to the settings.
        /// </summary>
        private readonly Dictionary<SmartBottyModificationType, string[]> _customModificatorTypeDictionary;
        /// <summary>
        /// False while the constructor runs, so that setting the first selection does not write an
        /// empty AliasList back over loaded aliases.
        /// </summary>
        private readonly bool _isUiInitialized;
        private ICommand _addAliasCommand;
        private string _alias;
        private string _aliasSelected;
        private ObservableCollection<string> _aliasList = new ObservableCollection<string>();
        private Action _onCloseWindows;
        private ICommand _removeAliasCommand;
        private ICommand _saveCommand;
        private string _selectedModificatorType;

        /// <summary>
        /// Type-to-label map. The UI works with labels only, so SetAliasList and SaveAlias find the
        /// type by searching for the first entry whose label equals SelectedModificatorType.
        /// </summary>
        private static readonly Dictionary<SmartBottyModificationType, string> _customModificatorTypeText =
            new Dictionary<SmartBottyModificationType, string>
            {
                { SmartBottyModificationType.CloseHalf, UIResources.lblSmartCloseHalf },
                { SmartBottyModificationType.SetBreakeven, UIResources.lblSmartBreakeven },
                { SmartBottyModificationType.Close, UIResources.lblSmartClose },
                { SmartBottyModificationType.SetStopLoss, UIResources.lblSmartModifySL },
                { SmartBottyModificationType.SetTakeProfit, UIResources.lblSmartModifyTP },
                { SmartBottyModificationType.Secure, UIResources.lblSmartSecure },
                { SmartBottyModificationType.WordFilter, UIResources.lblIgnoreWords },
                { SmartBottyModificationType.CloseAll, UIResources.lblSmartCloseAll },
                { SmartBottyModificationType.SkipTrade, UIResources.lblSkipTrade }
            };

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created on first access and then cached, so bindings always get the same command
        /// instance.
        /// </summary>
        public ICommand AddAliasCommand => _addAliasCommand = _addAliasCommand ?? new CommandHandler(AddAlias);

        public string Alias
        {
            get => _alias;
            set
            {
                _alias = value;
                OnPropertyChanged(nameof(Alias));
            }
        }

        public ObservableCollection<string> AliasList
        {
            get => _aliasList;
            set => _aliasList = value;
        }

        public string AliasSelected
        {
            get => _aliasSelected;
            set
            {
                _aliasSelected = value;
                OnPropertyChanged(nameof(AliasSelected));
                // IsRemoveAvailable is computed from AliasSelected, so it needs its own
                // notification to refresh the remove button.
                OnPropertyChanged(nameof(IsRemoveAvailable));
            }
        }

        public bool IsRemoveAvailable => !string.IsNullOrEmpty(AliasSelected);

        public ObservableCollection<string> ModificatorTypeList { get; set; } =
            new ObservableCollection<string>();

        public Action OnCloseWindows
        {
            get => _onCloseWindows;
            // Only code in the same assembly can set this, typically the code that opens the
            // window.
            internal set => _onCloseWindows = value;
        }

        public ICommand RemoveAliasCommand => _removeAliasCommand =
                                                  _removeAliasCommand ?? new CommandHandler(RemoveAlias);

        public ICommand SaveCommand => _saveCommand = _saveCommand ?? new CommandHandler(Save);

        public string SelectedModificatorType
        {
            get => _selectedModificatorType;
            set
            {
                // This must run before the field changes, because SaveAlias stores AliasList under
                // whatever type is currently selected.
                if (_isUiInitialized)
                    SaveAlias();

                _selectedModificatorType = value;
                OnPropertyChanged(nameof(SelectedModificatorType));
                // Replaces the shown aliases with those stored for the newly selected type.
                SetAliasList();
            }
        }

        #endregion

        #region Constructors

        public EditSmartBottyModificationTypeViewModel(SmartBottyModificationType type)
        {
            _customModificatorTypeDictionary =
                new Dictionary<SmartBottyModificationType, string[]>
                {
                    { SmartBottyModificationType.CloseHalf, new string[0] },
                    { SmartBottyModificationType.SetBreakeven, new string[0] },
                    { SmartBottyModificationType.Close, new string[0] },
                    { SmartBottyModificationType.SetStopLoss, new string[0] },
                    { SmartBottyModificationType.SetTakeProfit, new string[0] },
                    { SmartBottyModificationType.Secure, new string[0] },
                    { SmartBottyModificationType.WordFilter, new string[0] },
                    { SmartBottyModificationType.CloseAll, new string[0] },
                    { SmartBottyModificationType.SkipTrade, new string[0] }
                };

            // Only keys already in the working dictionary are taken. Because Save later assigns
            // this dictionary back to the settings, stored entries for any other key are not kept.
            foreach (var item in SettingsManager.Options.CustomModificatorTypeDictionary.Where(a
                         => _customModificatorTypeDictionary
                             .ContainsKey(a.Key)))
                _customModificatorTypeDictionary[item.Key] = item.Value;

            // The list follows enum declaration order. Enum values with no label are skipped, so
            // they cannot be selected.
            foreach (var modification in Enum.GetValues(typeof(SmartBottyModificationType))
                         .Cast<SmartBottyModificationType>().ToList())
            {
                if (!_customModificatorTypeText.TryGetValue(modification, out var res))
                    continue;

                ModificatorTypeList.Add(res);
            }

            // If the requested type has no label, nothing is selected and AliasList stays empty.
            if (_customModificatorTypeText.TryGetValue(type, out var text))
                SelectedModificatorType = text;

            _isUiInitialized = true;
        }

        #endregion

        #region Protected, Internal & Private Members

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;

            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void AddAlias()
        {
            // Empty input is ignored, and so is the case where no type is selected. Duplicate
            // aliases are not rejected.
            if (string.IsNullOrEmpty(Alias))
                return;
            if (string.IsNullOrEmpty(SelectedModificatorType))
                return;

            AliasList.Add(Alias);
            Alias = string.Empty;
        }

        private void SetAliasList()
        {
            // When the label is null or unknown, AliasList keeps its previous contents.
            if (_customModificatorTypeText.ContainsValue(SelectedModificatorType))
            {
                var type = _customModificatorTypeText.FirstOrDefault(a => a.Value == SelectedModificatorType).Key;
                if (_customModificatorTypeDictionary.ContainsKey(type))
                {
                    AliasList.Clear();
                    var value = _customModificatorTypeDictionary[type];
                    for (var i = 0; i < value.Length; i++)
                    {
                        var alias = value[i];
                        AliasList.Add(alias);
                    }
                }
            }
        }

        private void RemoveAlias()
        {
            // Removes the first matching entry, then selects the first remaining alias, or null
            // when the list is empty, which disables removal.
            AliasList.Remove(AliasSelected);
            AliasSelected = AliasList.FirstOrDefault();
        }

        private void Save()
        {
            // Flushes edits for the type currently shown; other types were already stored when the
            // selection moved away from them.
            SaveAlias();

            SettingsManager.Options.CustomModificatorTypeDictionary = _customModificatorTypeDictionary;
            SettingsManager.SaveSettings();

            // The delegate is read into a local once, so the null check and the call use the same
            // value.
            var closeWindows = OnCloseWindows;
            closeWindows?.Invoke();
        }

        private void SaveAlias()
        {
            if (_customModificatorTypeText.ContainsValue(SelectedModificatorType))
            {
                var kvpSelected =
                    _customModificatorTypeText.FirstOrDefault(a => a.Value == SelectedModificatorType);
                if (_customModificatorTypeDictionary.ContainsKey(kvpSelected.Key))
                {
                    // ToArray takes a snapshot, so later list edits do not reach the dictionary
                    // until SaveAlias runs again.
                    _customModificatorTypeDictionary[kvpSelected.Key] = AliasList.ToArray();
                }
            }
        }

        #endregion
    }
}
