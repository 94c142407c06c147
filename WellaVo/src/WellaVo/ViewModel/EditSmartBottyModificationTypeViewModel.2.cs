/*
 * Edits the alias strings attached to each of six smart modification types, which the user sees by
 * their resource labels. The constructor gives every type an empty array, overlays the saved
 * settings and fills the type list with labels. It then selects the requested type. The selected
 * label is matched back to its enum key by searching the label table. Switching labels writes the
 * visible AliasList into the previous type's entry before loading the new one, so edits are kept
 * in aliasConfiguration between switches. Save stores the current list, hands the dictionary to
 * settings, saves them to disk and invokes the close callback.
 */
using WellaVo.Command;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using Bot.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace WellaVo.ViewModel
{
    public class EditSmartBottyModificationTypeViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Working copy of the aliases for each type, keyed by enum value; StoreAlias replaces a
        /// whole array rather than editing it in place.
        /// </summary>
        private readonly Dictionary<SmartBottyModificationType, string[]> aliasConfiguration;
        /// <summary>
        /// Stays false while the constructor sets the first selection, so that setter only loads
        /// and does not write the still-empty AliasList over the chosen type's saved aliases.
        /// </summary>
        private readonly bool _updateMode;

        private ICommand _addAliasCommand;
        private string _alias, _aliasSelected;
        private ICommand _removeAliasCommand, _saveCommand;
        private string _selectedModificatorType;

        #region Constructor

        public EditSmartBottyModificationTypeViewModel(SmartBottyModificationType type)
        {
            aliasConfiguration = new Dictionary<SmartBottyModificationType, string[]>
            {
                [SmartBottyModificationType.CloseHalfVolume] = new string[0],
                [SmartBottyModificationType.Breakeven] = new string[0],
                [SmartBottyModificationType.FullClose] = new string[0],
                [SmartBottyModificationType.ModifyStopLoss] = new string[0],
                [SmartBottyModificationType.ModifyTakeProfit] = new string[0],
                [SmartBottyModificationType.SecureProfit] = new string[0]
            };

            // Only saved entries whose key is one of the six seeded types are copied; any other
            // keys in the settings dictionary are left out of this copy and so out of what Save
            // writes back.
            foreach (var customModificator in SettingsManager.Options.CustomModificatorTypeDictionary.Where(a => aliasConfiguration.ContainsKey(a.Key)))
            {
                aliasConfiguration[customModificator.Key] = customModificator.Value;
            }

            foreach (var customAction in Enum.GetValues(typeof(SmartBottyModificationType)).Cast<SmartBottyModificationType>().ToList())
            {
                // Enum values without a label in modificatorsName do not appear in the list the
                // user picks from.
                if (!modificatorsName.TryGetValue(customAction, out var resultado))
                    continue;

                ModificatorTypeList.Add(resultado);
            }

            // If the passed type has no label, nothing is selected and AliasList stays empty.
            if (modificatorsName.TryGetValue(type, out var valor))
            {
                SelectedModificatorType = valor;
            }

            _updateMode = true;
        }
        #endregion Constructor

        #region Events

        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion Events

        #region Commands

        public ICommand AddAliasCommand => _addAliasCommand ??= new CommandHandler(AddAlias);
        public ICommand RemoveAliasCommand => _removeAliasCommand ??= new CommandHandler(RemoveAlias);
        public ICommand SaveCommand => _saveCommand ??= new CommandHandler(Save);

        #endregion Commands

        #region Properties

        /// <summary>
        /// Labels also serve as lookup keys: LoadAlias and StoreAlias match the selected label back
        /// to its type by value, and FirstOrDefault takes the first match in the dictionary's
        /// enumeration order.
        /// </summary>
        private static readonly Dictionary<SmartBottyModificationType, string> modificatorsName = new()
        {
            [SmartBottyModificationType.CloseHalfVolume] = UIResources.lblSmartCloseHalf,
            [SmartBottyModificationType.Breakeven] = UIResources.lblSmartBreakeven,
            [SmartBottyModificationType.FullClose] = UIResources.lblSmartClose,
            [SmartBottyModificationType.ModifyStopLoss] = UIResources.lblSmartModifySL,
            [SmartBottyModificationType.ModifyTakeProfit] = UIResources.lblSmartModifyTP,
            [SmartBottyModificationType.SecureProfit] = UIResources.lblSmartSecure
        };

        public string Alias
        {
            get => _alias;
            set
            {
                _alias = value;
                this.OnPropertyChanged(nameof(Alias));
            }
        }
        public ObservableCollection<string> AliasList { get; set; } = new();

        public string AliasSelected
        {
            get => _aliasSelected;
            set
            {
                _aliasSelected = value;
                OnPropertyChanged(nameof(AliasSelected));
                // IsRemoveAvailable is computed from AliasSelected, so its change is raised here
                // for bindings to read it again.
                OnPropertyChanged(nameof(IsRemoveAvailable));
            }
        }

        public bool IsRemoveAvailable => !string.IsNullOrEmpty(AliasSelected);

        public ObservableCollection<string> ModificatorTypeList { get; set; } = new();

        public Action? OnCloseWindows { get; internal set; }

        public string SelectedModificatorType
        {
            get => _selectedModificatorType;
            set
            {
                // Runs before the field changes, so StoreAlias still reads the old label and saves
                // the list under the type being left. For example, switching from the Breakeven
                // label to the Secure label first writes AliasList into the Breakeven entry, then
                // LoadAlias fills the list from SecureProfit.
                if (_updateMode)
                    StoreAlias();

                _selectedModificatorType = value;
                OnPropertyChanged(nameof(SelectedModificatorType));
                LoadAlias();
            }
        }

        #endregion Properties

        #region User Methods

        private void AddAlias()
        {
            // Requires a selected type as well as text; existing entries are not checked, so the
            // same text can be added more than once.
            if (string.IsNullOrEmpty(Alias) || string.IsNullOrEmpty(SelectedModificatorType))
                return;

            AliasList.Add(Alias);
            // Setting the property raises PropertyChanged, so the bound input empties after each
            // add.
            Alias = string.Empty;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // The local copy means a handler removed between the null check and the call cannot
            // turn into a null invocation.
            var handler = this.PropertyChanged;
            if (handler == null) return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }


        private void LoadAlias()
        {
            var hasCustom = modificatorsName.ContainsValue(SelectedModificatorType);

            // An unknown label returns before Clear, so AliasList keeps whatever it showed before.
            if (!hasCustom)
                return;

            var value = modificatorsName.FirstOrDefault(a => a.Value == SelectedModificatorType);
            var action = value.Key;
            var existsConfig = aliasConfiguration.ContainsKey(action);

            if (!existsConfig)
                return;

            var collectionValue = aliasConfiguration[action];

            AliasList.Clear();
            for (int i = 0; i < collectionValue.Length; i++)
            {
                var item = collectionValue[i];
                AliasList.Add(item);
            }
        }

        private void RemoveAlias()
        {
            AliasList.Remove(AliasSelected);
            // Selects the first remaining alias, or null once the list is empty, which makes
            // IsRemoveAvailable false.
            AliasSelected = AliasList.FirstOrDefault();
        }

        private void Save()
        {
            // The current type's list is stored first, so the written file holds its edits.
            // Settings then hold this same dictionary instance rather than a copy.
            StoreAlias();
            SettingsManager.Options.CustomModificatorTypeDictionary = this.aliasConfiguration;
            SettingsManager.SaveSettings();
            // With no close callback attached, the settings are still saved and nothing further
            // happens.
            OnCloseWindows?.Invoke();
        }

        private void StoreAlias()
        {
            var hasCustom = modificatorsName.ContainsValue(SelectedModificatorType);

            if (!hasCustom)
                return;

            var value = modificatorsName.FirstOrDefault(a => a.Value == SelectedModificatorType);
            var action = value.Key;
            var existsConfig = aliasConfiguration.ContainsKey(action);

            if (!existsConfig)
                return;

            // Stores a fresh array taken from AliasList, so later edits to the collection reach
            // this entry only at the next store.
            aliasConfiguration[action] = AliasList.ToArray();
        }

        #endregion User Methods
    }
}
