/*
 * Builds the view-model row for one Telegram chat and lets the user edit that chat's forwarding
 * options: selection, risk mode and values, per-take-profit risk, the action when a signal lacks
 * SL/TP, trader-name filtering and a display alias. The constructor merges the chat as read now
 * with the matching entry saved in SettingsManager.Options.ForwardChats. It then pushes the merged
 * values through the public setters, so bindings and side effects such as the background brush and
 * the per-TP model run at once. The two edit commands open modal windows or dialogs. The rename
 * flow runs on a worker task and applies its result through ThreadManager.
 */
using WellaVo.Command;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Utils;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.Windows;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RestClientBotty;

namespace WellaVo.ViewModel
{
    public partial class TelegramChatViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Both brushes are static, so every row shares them; IsChecked picks GrayColor for a
        /// selected row and WhiteColor otherwise.
        /// </summary>
        private static readonly Brush WhiteColor = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
        private static readonly Brush GrayColor = new SolidColorBrush(Color.FromRgb(0xF4, 0xF5, 0xF6));
        public readonly TelegramChat telegramChat;
        private readonly IDialogCoordinator dialogCoordinator;
        private Brush backgroundColor;
        private ImageSource chatPicture;
        private ICommand ediRiskOnEachTPCommand;
        private ICommand editChatNameCommand;
        private bool hasAuthor;
        private bool isChecked = false;
        private bool none;
        private bool noSLFound;
        private bool noTPFound;
        private bool noTpSlFound;
        private string riskPercentage;
        private string riskPercentageLots;
        private AuthorItemViewModel selectedAuthor;
        private bool takeTradeByTraderName;
        private ChannelsTpRiskModel tpRiskModel;
        private Visibility advancedModeVisibility;
        private bool useRiskLot;
        private bool useRiskOnEachTP;
        private bool useRiskPercentage;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private readonly object lockObject = new object();
        private System.Collections.ObjectModel.ObservableCollection<AuthorItemViewModel> authorList;
        private readonly object parent;

        /// <summary>
        /// Builds the row of one chat. The parent view model is the dialog context of the rename
        /// dialog. A chat shown in the forward list (atBottom false) takes back its saved forward
        /// settings, when it has some; a chat appended as a new entry (atBottom true) keeps the
        /// values it was built with.
        /// </summary>
        public TelegramChatViewModel(TelegramChat telegramChat, object parent, IDialogCoordinator dialogCoordinator, bool atBottom, bool advancedMode)
        {
            this.telegramChat = telegramChat;
            // parent is passed to ShowInputAsync as the dialog context; a null parent is replaced
            // by lockObject.
            this.parent = parent ?? lockObject;
            this.dialogCoordinator = dialogCoordinator;
            SetAdvancedModeVisibility(advancedMode);

            // With atBottom true, saved is always null, so the row starts unchecked and reads
            // every value from the chat it was given.
            TelegramChat saved = atBottom ? null : SettingsManager.Options.ForwardChats?.FirstOrDefault(c => c.ChatID == telegramChat.ChatID);
            TelegramChat source = saved ?? telegramChat;
            // An empty saved alias never overwrites the alias already on the chat.
            if (!string.IsNullOrEmpty(saved?.Alias))
                telegramChat.Alias = saved.Alias;
            // A row is checked exactly when a saved entry exists for this ChatID.
            IsChecked = saved != null;
            // Order matters: when the mode is EachTP, this setter creates a fresh
            // ChannelsTpRiskModel if TpRiskModel is still null. The line after RiskPercentageLots
            // then keeps the saved TpRisk when there is one, or falls back to that fresh model.
            UseRiskOnEachTP = source.RiskChannel == ChannelTradeRisk.EachTP;
            UseRiskLot = source.RiskChannel == ChannelTradeRisk.Lots;
            // Percentage is the fallback mode, for example RiskChannel Lots gives UseRiskLot true
            // and UseRiskPercentage false.
            UseRiskPercentage = !UseRiskOnEachTP && !UseRiskLot;
            // Invariant culture keeps the decimal point a dot, so 1.5 becomes "1.5" whatever the
            // system locale.
            RiskPercentage = source.RiskPercentage.ToString(System.Globalization.CultureInfo.InvariantCulture);
            RiskPercentageLots = source.RiskLot.ToString(System.Globalization.CultureInfo.InvariantCulture);
            TpRiskModel = source.TpRisk ?? TpRiskModel;
            TakeTradeByTraderName = source.TakeTradeByTraderName;
            PopulateNameOfActionBool(source.IsNotFoundAction);

            // Authors seen in the recent messages, then the saved ones no longer seen; a saved
            // author keeps its enabled state.
            var authors = telegramChat.Authors.ToList();
            if (saved != null)
                authors.AddRange(saved.Authors.Where(a => authors.All(b => b.AuthorName != a.AuthorName)));
            AuthorList = new System.Collections.ObjectModel.ObservableCollection<AuthorItemViewModel>(authors.Select(a =>
                new AuthorItemViewModel(saved?.Authors.FirstOrDefault(b => b.AuthorName == a.AuthorName) ?? a)));
            // HasAuthor is computed only here; replacing AuthorList later does not update it,
            // because that setter raises no change event.
            HasAuthor = AuthorList.Count > 0;

            try
            {
                // An empty picture source and a failed conversion both end as null, which the
                // ChatPicture setter turns into an avatar.
                ChatPicture = string.IsNullOrEmpty(telegramChat.PictureSource) ? null : ImageManager.Convert(telegramChat.PictureSource);
            }
            catch
            {
                ChatPicture = null;
            }
        }

        public void SetAdvancedModeVisibility(bool advancedMode)
        {
            AdvancedModeVisibility = advancedMode ? Visibility.Visible : Visibility.Collapsed;
        }

        public System.Collections.ObjectModel.ObservableCollection<AuthorItemViewModel> AuthorList { get => authorList; set => authorList = value; }

        public Brush BackgroundColor
        {
            get => backgroundColor;
            set
            {
                backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        public long ChatID => telegramChat.ChatID;

        public ImageSource ChatPicture
        {
            get => chatPicture;
            set
            {
                // A null value is never stored; it is replaced by an avatar image built from the
                // chat's Name.
                chatPicture = value == null ? ImageManager.GetAvatarImage(Name, 24) : value;
                OnPropertyChanged("ChatPicture");
            }
        }

        public ICommand EditRiskOnEachTPCommand
        {
            get
            {
                if (ediRiskOnEachTPCommand is null)
                {
                    // The command is created on first read and the same instance is returned
                    // afterwards.
                    ediRiskOnEachTPCommand = new CommandHandler(() => EditRiskOnEachTP());
                }
                return ediRiskOnEachTPCommand;
            }
        }

        public ICommand EditChatNameCommand
        {
            get
            {
                if (editChatNameCommand is null)
                {
                    editChatNameCommand = new CommandHandler(() => EditChatName());
                }
                return editChatNameCommand;
            }
        }

        private void EditChatName()
        {
            // The task is not awaited, so the command returns at once. The alias change is applied
            // later through ThreadManager.InvokeOnMainThreadAsync.
            System.Threading.Tasks.Task.Run(() => AskUserAndEditChatNameAsync());
        }

        public string ID => telegramChat.ChatID.ToString();

        public bool HasAuthor
        {
            get => hasAuthor;
            set
            {
                hasAuthor = value;
                OnPropertyChanged("HasAuthor");
            }
        }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                BackgroundColor = value ? GrayColor : WhiteColor;
                OnPropertyChanged("IsChecked");
            }
        }

        public string Name => telegramChat.Name;

        public string Alias => telegramChat.Alias;

        /// <summary>
        /// Falls back to the raw Name whenever the alias is null or empty.
        /// </summary>
        public string NameString => string.IsNullOrEmpty(telegramChat.Alias) ? telegramChat.Name : telegramChat.Alias;

        public bool None
        {
            get => none;
            set
            {
                none = value;
                OnPropertyChanged("None");
            }
        }

        public bool NoSLFound
        {
            get => noSLFound;
            set
            {
                noSLFound = value;
                OnPropertyChanged("NoSLFound");
            }
        }

        public bool NoTPFound
        {
            get => noTPFound;
            set
            {
                noTPFound = value;
                OnPropertyChanged("NoTPFound");
            }
        }

        public bool NoTpSlFound
        {
            get => noTpSlFound;
            set
            {
                noTpSlFound = value;
                OnPropertyChanged("NoTpSlFound");
            }
        }

        public string RiskPercentage
        {
            get => riskPercentage;
            set
            {
                riskPercentage = value;
                OnPropertyChanged("RiskPercentage");
            }
        }

        public string RiskPercentageLots
        {
            get => riskPercentageLots;
            set
            {
                riskPercentageLots = value;
                OnPropertyChanged("RiskPercentageLots");
            }
        }

        public AuthorItemViewModel SelectedAuthor
        {
            get => selectedAuthor;
            set
            {
                selectedAuthor = value;
                OnPropertyChanged("SelectedAuthor");
            }
        }

        public NotFoundAction SelectedNotFoundAction
        {
            get
            {
                NotFoundAction letAction;
                // The flags are read in a fixed priority: if both NoSLFound and NoTPFound are
                // true, the result is CreateSlOpen. The None flag is never read; with all three
                // other flags false the result is NotFoundAction.None. No change event is raised
                // for this property.
                if (noSLFound)
                {
                    letAction = NotFoundAction.CreateSlOpen;
                }
                else if (noTPFound)
                {
                    letAction = NotFoundAction.CreateTpOpen;
                }
                else
                {
                    letAction = noTpSlFound ? NotFoundAction.CreateTpSlOpen : NotFoundAction.None;
                }

                return letAction;
            }
        }

        public bool TakeTradeByTraderName
        {
            get => takeTradeByTraderName;
            set
            {
                takeTradeByTraderName = value;
                OnPropertyChanged("TakeTradeByTraderName");
            }
        }

        /// <summary>
        /// The private setter raises no change event, so bindings see a new model only when they
        /// read the property again.
        /// </summary>
        public ChannelsTpRiskModel TpRiskModel { get => tpRiskModel; private set => tpRiskModel = value; }

        /// <summary>
        /// Read from global options on every access. No change event exists for it, so a switch of
        /// TradeRisk shows only after a re-read.
        /// </summary>
        public Visibility UseChannelRisk => (SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel) ? Visibility.Visible : Visibility.Collapsed;

        public System.Windows.Visibility AdvancedModeVisibility
        {
            get => advancedModeVisibility;
            set
            {
                advancedModeVisibility = value;
                OnPropertyChanged("AdvancedModeVisibility");
            }
        }

        public bool UseRiskLot
        {
            get => useRiskLot;
            set
            {
                useRiskLot = value;
                OnPropertyChanged("UseRiskLot");
            }
        }

        public bool UseRiskOnEachTP
        {
            get => useRiskOnEachTP;
            set
            {
                useRiskOnEachTP = value;
                // The per-TP model is created only when the flag turns on and no model exists yet;
                // turning it off keeps the existing model.
                if (!value || (TpRiskModel != null))
                {
                    OnPropertyChanged("UseRiskOnEachTP");
                    return;
                }

                TpRiskModel = new ChannelsTpRiskModel();
                OnPropertyChanged("UseRiskOnEachTP");
            }
        }

        public bool UseRiskPercentage
        {
            get => useRiskPercentage;
            set
            {
                useRiskPercentage = value;
                OnPropertyChanged("UseRiskPercentage");
            }
        }

        /// <summary>
        /// The setters pass explicit names, so CallerMemberName supplies the name only for calls
        /// made without an argument.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        private void EditRiskOnEachTP()
        {
            TpRiskWindows tpRiskWindows = new TpRiskWindows(TpRiskModel);
            // ShowDialog blocks until the window closes. Cancelling leaves TpRiskModel untouched;
            // only OK replaces it with the window's result.
            tpRiskWindows.ShowDialog();
            bool okPerformed = tpRiskWindows.OkPerformed;

            if (!okPerformed)
                return;

            TpRiskModel = tpRiskWindows.GetChannelTpRiskModel();
        }

        private async System.Threading.Tasks.Task AskUserAndEditChatNameAsync()
        {
            // The dialog title joins the Edit and channel-name resources with a colon. The message
            // shows the original Name, and the input box starts with the current alias or name.
            var result = await dialogCoordinator.ShowInputAsync(parent, string.Concat(Bot.Resources.UIResources.butEdit, ":", Bot.Resources.UIResources.lblChannelName), Name, new MetroDialogSettings
            {
                DefaultText = NameString,
                AffirmativeButtonText = Bot.Resources.UIResources.butOK,
                NegativeButtonText = Bot.Resources.UIResources.butReset
            });

            // Null (the negative "Reset" button), empty text, or the unchanged name reset the
            // alias rather than storing it.
            if (string.IsNullOrEmpty(result) || Name == result)
            {
                // Resetting stores Name itself as the alias rather than clearing it, so NameString
                // shows the original name either way.
                await ThreadManager.InvokeOnMainThreadAsync(ResetAlias);
            }
            else
            {
                await ThreadManager.InvokeOnMainThreadAsync(() =>
                {
                    telegramChat.Alias = result;
                    // NameString is computed from the alias, so it must be raised by hand after
                    // the alias changes.
                    OnPropertyChanged("NameString");
                });
            }
        }

        private void ResetAlias()
        {
            telegramChat.Alias = Name;
            OnPropertyChanged("NameString");
        }

        private void PopulateNameOfActionBool(NotFoundAction notFoundAction)
        {
            // Each matched case sets exactly one of the four flags true and the rest false. A
            // value that no case matches leaves all four flags as they were.
            switch (notFoundAction)
            {
                case NotFoundAction.None:
                    {
                        None = true;
                        NoTpSlFound = false;
                        NoTPFound = false;
                        NoSLFound = false;
                        break;
                    }
                case NotFoundAction.CreateTpOpen:
                    {
                        None = false;
                        NoTpSlFound = false;
                        NoSLFound = false;
                        NoTPFound = true;
                        break;
                    }
                case NotFoundAction.CreateSlOpen:
                    {
                        None = false;
                        NoTpSlFound = false;
                        NoTPFound = false;
                        NoSLFound = true;
                        break;
                    }
                case NotFoundAction.CreateTpSlOpen:
                    {
                        None = false;
                        NoTPFound = false;
                        NoSLFound = false;
                        NoTpSlFound = true;
                        break;
                    }
            }
        }
    }
}
