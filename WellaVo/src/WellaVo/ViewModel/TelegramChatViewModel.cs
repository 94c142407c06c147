/*
 * Wraps one TelegramChat as a WPF view model: per-chat trading settings such as risk, take-profit
 * and stop-loss pips, default symbol and author selection are held as bindable properties that
 * raise PropertyChanged when set. The chat's identity and names are read straight from the wrapped
 * telegramChat, and only its Alias is ever written back. Choosing an item in the not-found combo
 * box drives two derived visibilities for the TP/SL "open" fields. Two cached commands open
 * editors: a modal per-TP risk window whose result is kept only on OK, and a rename dialog that
 * runs on a background task and applies the alias on the main thread.
 */
using Bot.Resources;
using Botty.ExMessageBox;
using Botty.Resources;
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.WPF;
using WellaVo.Windows;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using RestClientBotty;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WellaVo.ViewModel;

public class TelegramChatViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Shared by every instance; IsChecked swaps between these two dark greys (RGB 32 and 33) to
    /// mark the selected row.
    /// </summary>
    private static readonly Brush WindowBackground = new SolidColorBrush(Color.FromRgb(32, 32, 32));
    private static readonly Brush GreyBackground = new SolidColorBrush(Color.FromRgb(33, 33, 33));

    /// <summary>
    /// Pairs a localized label with the value it stands for; SelectedNotFoundAction and the
    /// visibility switch act only when Value holds a NotFoundAction.
    /// </summary>
    public class ComboBoxItemModel
    {
        public string TranslatedText { get; set; }
        public object Value { get; set; }
    }

    public readonly TelegramChat telegramChat;

    private Brush backgroundColor;
    private ImageSource chatPicture;
    private ICommand editRiskOnEachTPCommand;
    private ICommand editChatNameCommand;
    private bool hasAuthor;
    private bool isChecked;
    private string riskPercentage;
    private string tp1Pips;
    private string tp2Pips;
    private string defaultSymbol;
    private string tp3Pips;
    private string slPips;
    private string riskPercentageLots;
    private AuthorItemViewModel selectedAuthor;
    private bool takeTradeByTraderName;
    private bool useChannelRisk;
    private bool useRiskLot;
    private bool useRiskOnEachTP;

    private readonly object lockObject;
    private readonly IDialogCoordinator dialogCoordinator;

    private ComboBoxItemModel selectedItem;

    public ComboBoxItemModel SelectedItem
    {
        get => selectedItem;
        set
        {
            selectedItem = value;
            // Notifies SelectedNotFoundAction, which is computed from SelectedItem, so bindings to
            // the enum refresh; the visibilities are then recomputed from the new item.
            OnPropertyChanged(nameof(SelectedNotFoundAction));
            SetTpOpenSlOpenVisibility();
        }
    }

    private void SetTpOpenSlOpenVisibility()
    {
        // A null item or a Value that is not a NotFoundAction leaves both visibilities as they
        // were, as does any enum value not listed in the switch.
        if (!(SelectedItem?.Value is NotFoundAction action)) return;

        switch (action)
        {
            case NotFoundAction.None:
                TPOpenVisibility = Visibility.Collapsed;
                SLOpenVisibility = Visibility.Collapsed;
                break;
            case NotFoundAction.CreateTpOpen:
                TPOpenVisibility = Visibility.Visible;
                SLOpenVisibility = Visibility.Collapsed;
                break;
            case NotFoundAction.CreateSlOpen:
                TPOpenVisibility = Visibility.Collapsed;
                SLOpenVisibility = Visibility.Visible;
                break;
            case NotFoundAction.CreateTpSlOpen:
                TPOpenVisibility = Visibility.Visible;
                SLOpenVisibility = Visibility.Visible;
                break;
        }
    }

    public ObservableCollection<ComboBoxItemModel> NoTpFoundList { get; set; }

    private Visibility sLOpenVisibility;

    public Visibility SLOpenVisibility
    {
        get { return sLOpenVisibility; }
        set
        {
            sLOpenVisibility = value;
            OnPropertyChanged(nameof(SLOpenVisibility));
        }
    }

    private Visibility tPOpenVisibility;

    public Visibility TPOpenVisibility
    {
        get { return tPOpenVisibility; }
        set
        {
            tPOpenVisibility = value;
            OnPropertyChanged(nameof(TPOpenVisibility));
        }
    }

    public void SetAdvancedModeVisibility(bool advancedMode)
    {
        AdvancedModeVisibility = advancedMode ? Visibility.Visible : Visibility.Collapsed;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection<AuthorItemViewModel> AuthorList { get; set; }

    public Brush BackgroundColor
    {
        get => backgroundColor;
        set
        {
            backgroundColor = value;
            OnPropertyChanged(nameof(BackgroundColor));
        }
    }

    public long ChatID => telegramChat.ChatID;

    public ImageSource ChatPicture
    {
        get => chatPicture;
        set
        {
            // A null picture is replaced by an avatar built from Name instead of being stored.
            chatPicture = value ?? ImageManager.GetAvatarImage(Name);
            OnPropertyChanged(nameof(ChatPicture));
        }
    }

    public ICommand EditRiskOnEachTPCommand
    {
        get
        {
            // Created on first read and cached, so the binding always gets the same command
            // instance.
            return editRiskOnEachTPCommand ?? (editRiskOnEachTPCommand = new CommandHandler(() => EditRiskOnEachTP()));
        }
    }

    public ICommand EditChatNameCommand
    {
        get
        {
            return editChatNameCommand ?? (editChatNameCommand = new CommandHandler(() => EditChatName()));
        }
    }

    private void EditChatName()
    {
        // The command returns at once; the dialog is awaited on a thread-pool task, and its result
        // is marshalled back to the main thread in EditChatNameDialogAsync.
        Task.Run(EditChatNameDialogAsync).ConfigureAwait(false);
    }

    public string ID => telegramChat.ChatID.ToString();

    public bool HasAuthor
    {
        get => hasAuthor;
        set
        {
            hasAuthor = value;
            OnPropertyChanged(nameof(HasAuthor));
        }
    }

    public bool IsChecked
    {
        get => isChecked;
        set
        {
            isChecked = value;
            // The background is set before IsChecked is notified, so the row colour follows the
            // check state.
            BackgroundColor = value ? GreyBackground : WindowBackground;
            OnPropertyChanged(nameof(IsChecked));
        }
    }

    public string Name => telegramChat.Name;
    public string Alias => telegramChat.Alias;

    /// <summary>
    /// Shows the alias when it has any text, otherwise the raw chat name; the rename dialog
    /// pre-fills with this value.
    /// </summary>
    public string NameString => string.IsNullOrEmpty(telegramChat.Alias) ? telegramChat.Name : telegramChat.Alias;

    public string RiskPercentage
    {
        get => riskPercentage;
        set
        {
            riskPercentage = value;
            OnPropertyChanged(nameof(RiskPercentage));
        }
    }

    public string TP1Pips
    {
        get => tp1Pips;
        set
        {
            tp1Pips = value;
            OnPropertyChanged(nameof(TP1Pips));
        }
    }

    public string TP2Pips
    {
        get => tp2Pips;
        set
        {
            tp2Pips = value;
            OnPropertyChanged(nameof(TP2Pips));
        }
    }

    public string DefaultSymbol
    {
        get => defaultSymbol;
        set
        {
            defaultSymbol = value;
            OnPropertyChanged(nameof(DefaultSymbol));
        }
    }

    public string TP3Pips
    {
        get => tp3Pips;
        set
        {
            tp3Pips = value;
            OnPropertyChanged(nameof(TP3Pips));
        }
    }

    public string SLPips
    {
        get => slPips;
        set
        {
            slPips = value;
            OnPropertyChanged(nameof(SLPips));
        }
    }

    public string RiskPercentageLots
    {
        get => riskPercentageLots;
        set
        {
            riskPercentageLots = value;
            OnPropertyChanged(nameof(RiskPercentageLots));
        }
    }

    public AuthorItemViewModel SelectedAuthor
    {
        get => selectedAuthor;
        set
        {
            selectedAuthor = value;
            OnPropertyChanged(nameof(SelectedAuthor));
        }
    }

    /// <summary>
    /// Falls back to default(NotFoundAction) when nothing is selected or the selected Value is not
    /// a NotFoundAction.
    /// </summary>
    public NotFoundAction SelectedNotFoundAction => SelectedItem?.Value is NotFoundAction value ? value : default;

    public bool TakeTradeByTraderName
    {
        get => takeTradeByTraderName;
        set
        {
            takeTradeByTraderName = value;
            OnPropertyChanged(nameof(TakeTradeByTraderName));
        }
    }

    public ChannelsTpRiskModel TpRiskModel { get; private set; }

    /// <summary>
    /// Read from global options on every access and never notified, so the UI only sees a change
    /// when it re-reads the binding; hidden only when trade risk is a fixed lot.
    /// </summary>
    public Visibility UseChannelRisk => SettingsManager.Options.TradeRisk == RiskType.FixedLot ? Visibility.Collapsed : Visibility.Visible;

    private Visibility advancedModeVisibility;

    public Visibility AdvancedModeVisibility
    {
        get { return advancedModeVisibility; }
        set
        {
            advancedModeVisibility = value;
            OnPropertyChanged(nameof(AdvancedModeVisibility));
        }
    }

    public bool UseRiskLot
    {
        get => useRiskLot;
        set
        {
            useRiskLot = value;
            OnPropertyChanged(nameof(UseRiskLot));
        }
    }

    public bool UseRiskOnEachTP
    {
        get => useRiskOnEachTP;
        set
        {
            useRiskOnEachTP = value;
            // Creating the model when the option is turned on means EditRiskOnEachTP hands its
            // window a non-null model; turning the option off keeps the existing model.
            if (value && TpRiskModel == null) TpRiskModel = new();
            OnPropertyChanged(nameof(UseRiskOnEachTP));
        }
    }

    /// <summary>
    /// Backed by the useChannelRisk field.
    /// </summary>
    public bool UseRiskPercentage
    {
        get => useChannelRisk;
        set
        {
            useChannelRisk = value;
            OnPropertyChanged(nameof(UseRiskPercentage));
        }
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void EditRiskOnEachTP()
    {
        var dialog = new TpRiskWindows(TpRiskModel);
        dialog.ShowDialog();
        // ShowDialog blocks until the window closes; the model is replaced only when OK was
        // pressed, and TpRiskModel raises no change notification.
        if (dialog.OkPerformed) TpRiskModel = dialog.GetChannelTpRiskModel();
    }

    private void SetSelectedNotFoundAction(NotFoundAction item)
    {
        SelectedItem = NoTpFoundList.FirstOrDefault(x => (NotFoundAction)x.Value == item);
    }

    private async Task EditChatNameDialogAsync()
    {
        // lockObject is the context the coordinator uses to find the host window. The title joins
        // the edit and channel-name labels with a colon, the message is the raw Name, and the
        // input starts with the current NameString.
        var result = await dialogCoordinator.ShowInputAsync(lockObject, string.Concat(UIResources.butEdit, ":", UIResources.lblChannelName), Name, new MetroDialogSettings
        {
            DefaultText = NameString,
            AffirmativeButtonText = UIResources.butOK,
            NegativeButtonText = UIResources.butReset
        });

        // Empty or missing text, as from the Reset button, or text equal to the raw name, resets
        // the alias; any other text becomes the new alias.
        if (string.IsNullOrEmpty(result) || Name == result)
        {
            await ThreadManager.InvokeOnMainThreadAsync(ResetAlias);
        }
        else
        {
            await ThreadManager.InvokeOnMainThreadAsync(() =>
            {
                // Only NameString is notified after writing the alias, since that is the property
                // that displays it.
                telegramChat.Alias = result;
                OnPropertyChanged("NameString");
            });
        }
    }

    private void ResetAlias()
    {
        // Sets the alias to the name rather than clearing it; NameString then shows the same text
        // either way.
        telegramChat.Alias = Name;
        OnPropertyChanged("NameString");
    }
}
