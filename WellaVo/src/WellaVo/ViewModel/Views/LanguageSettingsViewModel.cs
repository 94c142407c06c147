/*
 * Backs a language-selection settings view: it lists names built from the Language enum, starts
 * with the saved language selected, and on Save turns the chosen name back into the enum,
 * reinitializes localization and persists the settings.
 */
using WellaVo.Model;
using WellaVo.Model.Enums;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WellaVo.Model.Interface;
using WellaVo.Settings;
using WellaVo.Managers;
using WellaVo.Helper;
using System;

namespace WellaVo.ViewModel.Views;

public class LanguageSettingsViewModel : INotifyPropertyChanged, ISave
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public ObservableCollection<string> ListLanguages
    {
        get => languages;
        set => languages = value;
    }


    
    public string Localization
    {
        get => localization;
        set
        {
            localization = value;
            OnPropertyChanged("Localization");
        }
    }

    /// <summary>
    /// Entries are Language member names, so Save can parse whichever one is selected back into the
    /// enum.
    /// </summary>
    private ObservableCollection<string> languages = new ObservableCollection<string>() {
        Language.German.ToString(),
        Language.English.ToString(),
        Language.Chinese.ToString(),
        Language.Spanish.ToString(),
        Language.French.ToString()
    };
    private string localization;

    public LanguageSettingsViewModel()
    {
        Localization = SettingsManager.Options.LocalizationLanguage.ToString();
    }

    public void Save()
    {
        // Enum.Parse is case-sensitive here and throws if Localization is null or does not name a
        // Language member.
        SettingsManager.Options.LocalizationLanguage = (Language)Enum.Parse(typeof(Language), Localization);
        LocalizationManager.Initialize();
        SettingsManager.SaveSettings();
    }
}
