using Bot.Resources;
using RestClientBotty;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Input;
using WellaVo.Model.Class;
using WellaVo.Managers;
using WellaVo.Command;
using WellaVo.Model.Static;
using System.Security.Cryptography;
using WellaVo.View;
using WellaVo.Model.Interface;
using System.Security.Principal;
using RestClientBotty.Model.Enums;
using WellaVo.Model.Enums.Metatrader;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace WellaVo.ViewModel
{   
    public partial class SettingsViewModel : INotifyPropertyChanged, IDisposable, IPremium
    {
        /// <summary>
        /// Binding-facing properties of the settings screen; each setter raises change notification
        /// so the view refreshes without polling.
        /// </summary>
        public Brush ConnectionBotStatusColor
        {
            get => mx;
            set
            {
                mx = value;
                OnPropertyChanged(global::a.e.car(22118));
            }
        }

        public string ConnectionStatus
        {
            get => my;
            set
            {
                my = value;
                // Status colour is derived from the text, so setting ConnectionStatus is enough;
                // any text other than the localized "connected" label, including null, shows red.
                ConnectionStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged(global::a.e.car(22061));
            }
        }

        public Brush ConnectionStatusColor
        {
            get => mz;
            set
            {
                mz = value;
                OnPropertyChanged(global::a.e.car(22206));
            }
        }

        public string ConnectionTelegramStatus
        {
            get => na;
            set
            {
                na = value;
                // Same rule as the terminal status: only an exact match with the localized
                // "connected" label turns the brush green.
                ConnectionTelegramStatusColor = value == UIResources.lblConnected ? Brushes.LightGreen : Brushes.Red;
                OnPropertyChanged(global::a.e.car(21467));
            }
        }

        public Brush ConnectionTelegramStatusColor
        {
            get => nb;
            set
            {
                nb = value;
                OnPropertyChanged(global::a.e.car(21479));
            }
        }

        /// <summary>
        /// Commands are created lazily on first access and then reused, so the view always binds to
        /// the same instance.
        /// </summary>
        public ICommand ConnectTelegramCommand => aku ?? (aku = new CommandHandler(() => ConnectTelegram()));
        public ICommand ConnectMetatraderLegacyCommand => akv ?? (akv = new CommandHandler(() => UIManager.ShowMetatraderLegacyLogin()));
        public ICommand ContactSupportCommand => nc ?? (nc = new CommandHandler(() => UIManager.ShowSupportGroup()));
        public string CurrentTargetGain => MoneyManager.GetCurrentTargetPercentage().ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// A target of exactly zero counts as non-negative and shows green.
        /// </summary>
        public Brush CurrentTargetGainColor => MoneyManager.GetCurrentTargetPercentage() >= global::a.f.cat(0) ? Brushes.LightGreen : Brushes.Red;

        /// <summary>
        /// The setter only stores and notifies; whatever keeps the clock current must assign it on
        /// the UI thread's terms.
        /// </summary>
        public string CurrentUtcTime
        {
            get => currentUtcTime;
            set
            {
                currentUtcTime = value;
                OnPropertyChanged(global::a.e.car(27853));
            }
        }

        public ICommand DisconnectBotCommand => akw ?? (akw = new CommandHandler(() => DisconnectBot()));
        public ICommand DisconnectMetatraderCommand => akx ?? (akx = new CommandHandler(() => DisconnectMetatrader()));
        public ICommand DisconnectTelegramCommand => aky ?? (aky = new CommandHandler(() => DisconnectTelegram()));

        public bool DivideLotByTpCount
        {
            get => divideLotByTpCount;
            set
            {
                divideLotByTpCount = value;
                OnPropertyChanged(global::a.e.car(27875));

                // Every option change is pushed on immediately, so settings are saved as they
                // change rather than on a separate save step.
                ImportSettings();
            }
        }

        public bool DividePercentageByTpCount
        {
            get => akz;
            set
            {
                akz = value;
                OnPropertyChanged(global::a.e.car(27912));

                ImportSettings();
            }
        }

        public bool DuplicateProtection
        {
            get => ala;
            set
            {
                ala = value;
                OnPropertyChanged(global::a.e.car(28128));

                ImportSettings();
            }
        }

        public string DuplicateTradeValue
        {
            get => alb;
            set
            {
                alb = value;
                OnPropertyChanged(global::a.e.car(28244));
                // Runs after the notification but before saving, so the saved settings reflect
                // whatever this step derives from the new text.
                UpdateDuplicateTradeValue();

                ImportSettings();
            }
        }

        public ICommand EditRiskOnEachTpCommand => alc ?? (alc = new CommandHandler(() => UIManager.ShowRiskByTpWindowsModal()));
        public ICommand EditSmartBreakEvenCommand => ald ?? (ald = new CommandHandler(() => UIManager.ShowSmartBreakEvenHelp()));
        public ICommand EditSmartCloseCommand => ale ?? (ale = new CommandHandler(() => UIManager.ShowSmartClose()));
        public ICommand EditSmartCloseHalfCommand => alf ?? (alf = new CommandHandler(() => UIManager.ShowSmartCloseHalf()));
        public ICommand EditSmartModifySlCommand => alg ?? (alg = new CommandHandler(() => UIManager.ShowSmartModifySl()));
        public ICommand EditSmartModifyTPCommand => alh ?? (alh = new CommandHandler(() => UIManager.ShowSmartModifyTp()));
        public ICommand EditSmartSecureCommand => ali ?? (ali = new CommandHandler(() => UIManager.ShowSmartSecure()));

        /// <summary>
        /// No save call here, unlike the trade-splitting and duplicate options, so changing this
        /// value alone does not persist it.
        /// </summary>
        public DateTime EndCustomTime1
        {
            get => alj;
            set
            {
                alj = value;
                OnPropertyChanged(global::a.e.car(28182));
            }
        }
    }
}
