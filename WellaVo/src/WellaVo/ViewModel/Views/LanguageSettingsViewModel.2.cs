/*
 * Backs a language settings view by exposing a fixed list of language names and the current
 * choice, raising change notifications for binding. Save turns the chosen name back into the
 * Language enum, reinitializes localization, then persists the settings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.Interface;
using WellaVo.Settings;

namespace WellaVo.ViewModel.Views;

public class LanguageSettingsViewModel : INotifyPropertyChanged, ISave
{
    private string _localization;

    public LanguageSettingsViewModel()
    {
        // Starts from the stored option's enum name, so the selection matches its entry in
        // ListLanguages.
        Localization = SettingsManager.Options.LocalizationLanguage.ToString();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public ObservableCollection<string> ListLanguages { get; set; } = new()
    {
        Language.en.ToString(),
        Language.hu.ToString(),
        Language.fr.ToString(),
        Language.ru.ToString(),
        Language.es.ToString()
    };

    public string Localization
    {
        get => _localization;
        set
        {
            _localization = value;
            OnPropertyChanged();
        }
    }

    public void Save()
    {
        // Enum.Parse throws if Localization is null or not a Language member name.
        SettingsManager.Options.LocalizationLanguage = (Language)Enum.Parse(typeof(Language), Localization);
        // Called after the option is set so localization reloads with the new language.
        LocalizationManager.Initialize();
        SettingsManager.SaveSettings();
    }
}
