using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using MetatraderApi.Client.Legacy;
using MetatraderApi.Model;
using RestClientBotty;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.ViewModel;

namespace WellaVo.Settings
{
    /// <summary>
    /// Classe des paramètres de l'application
    /// </summary>
    public class Options
    {
        /// <summary>
        /// Permet de corriger la dupplication quand il y a des accents
        /// </summary>
        [DefaultValue(false)]
        public bool FixTelegramDuplicate { get; set; }
        /// <summary>
        /// This list is readonly and is only ever filled through the ForwardChats setter. It must
        /// be created in the constructor before anything assigns ForwardChats.
        /// </summary>
        readonly List<TelegramChat> _telegramForwardChatList;

        /// <summary>
        /// Liste des channels transférés
        /// </summary>
        public TelegramChat[] ForwardChats
        {
            // This returns a new array on every read. Changing the returned array's elements or
            // length never changes the stored list; assign ForwardChats to change it.
            get { return _telegramForwardChatList.ToArray(); }
            // Assigning does not replace the stored chats; it appends to them. Assigning the same
            // array twice keeps both copies, so to replace the list, assign null first and then
            // the new array.
            set
            {
                // Null is the only way to empty the list. After a null assignment the getter
                // returns an empty array, never null.
                if (value is null)
                {
                    _telegramForwardChatList.Clear();
                    return;
                }

                // No de-duplication happens here, so chats already present are added again.
                // AddRange also throws if value is null, which the check above prevents.
                _telegramForwardChatList.AddRange(value);
            }
        }

        /// <summary>
        /// Si il faut gérer les TP LIMIT en Gap Pips
        /// </summary>
        [DefaultValue(10)]
        public int GabPipsPendingOrder { get; set; }
        /// <summary>
        /// This field stays null until first read or first non-null assignment. The property below
        /// guarantees callers never see null.
        /// </summary>
        ManualTradeModel _manualTradeModel;

        /// <summary>
        /// Paramètres pour le trading avancé
        /// </summary>
        public ManualTradeModel ManualTradeModel
        {
            // The model is created lazily on first read. Later reads return the same instance, so
            // edits made through the returned object persist.
            get { return _manualTradeModel ?? (_manualTradeModel = new ManualTradeModel()); }
            // A null assignment keeps the current model, or creates one if there is none. Null can
            // therefore never be stored, and a null from a settings file leaves the existing value
            // in place.
            set { _manualTradeModel = value ?? _manualTradeModel ?? new ManualTradeModel(); }
        }

        /// <summary>
        /// Permet d'ajouter les jours bloqués pour le trading
        /// </summary>
        public bool AllowTradingByWeekDay { get; set; }

        /// <summary>
        /// Temps en minute après l'événement économique pour bloquer le trading (Quand il y a un événement HIGH impact)
        /// </summary>
        [DefaultValue(30)]
        public int AfterEconomicMinHigh { get; set; }

        /// <summary>
        /// Temps en minute après l'événement économique pour bloquer le trading (Quand il y a un événement MEDIUM impact)
        /// </summary>
        [DefaultValue(30)]
        public int AfterEconomicMinMedium { get; set; }

        /// <summary>
        /// Temps en minute après l'événement économique pour bloquer le trading (Quand il y a un événement LOW impact)
        /// </summary>
        [DefaultValue(30)]
        public int AfterEconomicMinLow { get; set; }
        /// <summary>
        /// Temps en minute avant l'événement économique pour bloquer le trading (Quand il y a un événement HIGH impact)
        /// </summary>
        [DefaultValue(30)]
        public int BeforeEconomicMinHigh { get; set; }

        /// <summary>
        /// Temps en minute avant l'événement économique pour bloquer le trading (Quand il y a un événement MEDIUM impact)
        /// </summary>
        [DefaultValue(30)]
        public int BeforeEconomicMinMedium { get; set; }

        /// <summary>
        /// Temps en minute avant l'événement économique pour bloquer le trading (Quand il y a un événement LOW impact)
        /// </summary>
        [DefaultValue(30)]
        public int BeforeEconomicMinLow { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// </summary>
        public bool UseLowImpact { get; set; }

        /// <summary>
        /// Permet de ne pas vérifier les événements économiques
        /// </summary>
        public bool SkipValidation { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans BeforeEconomicMinLow
        /// </summary>
        public bool UseLowBefore { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans BeforeEconomicMinHigh
        /// </summary>
        public bool UseHighBefore { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans BeforeEconomicMinHighStopper
        /// Stop au moment du before et rétabli quand le contrôle est ok
        /// </summary>
        public bool UseHighBeforeStopper { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans AfterEconomicMinHigh
        /// </summary>
        public bool UseHighAfter { get; set; }

        /// <summary>
        /// Permet de bloquer les heures du trading
        /// </summary>
        public bool AllowTradingBySchedule { get; set; }

        /// <summary>
        /// Thread 1
        /// Si il faut filtrer les heures du trading
        /// </summary>
        public bool UseCustomSchedule1 { get; set; }

        /// <summary>
        /// Thread 2
        /// Si il faut filtrer les heures du trading
        /// </summary>
        public bool UseCustomSchedule2 { get; set; }

        /// <summary>
        /// Thread 1
        /// Heure de début du trading
        /// </summary>
        public DateTime? StartCustomTime1 { get; set; }

        /// <summary>
        /// Thread 1
        /// Heure de fin du trading
        /// </summary>
        public DateTime? EndCustomTime1 { get; set; }

        /// <summary>
        /// Thread 2
        /// Heure de début du trading
        /// </summary>
        public DateTime? StartCustomTime2 { get; set; }

        /// <summary>
        /// Thread 2
        /// Heure de fin du trading
        /// </summary>
        public DateTime? EndCustomTime2 { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans BeforeEconomicMinLowStopper
        /// Stop au moment du before et rétabli quand le contrôle est ok
        /// </summary>
        public bool UseLowBeforeStopper { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans AfterEconomicMinLow
        /// </summary>
        public bool UseLowAfter { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans BeforeEconomicMinMedium
        /// </summary>
        public bool UseMediumBefore { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans BeforeEconomicMinMediumStopper
        /// Stop au moment du before et rétabli quand le contrôle est ok
        /// </summary>
        public bool UseMediumBeforeStopper { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// Le trading serra bloqué en fonction du time défini dans AfterEconomicMinMedium
        /// </summary>
        public bool UseMediumAfter { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// </summary>
        public bool UseMediumImpact { get; set; }

        /// <summary>
        /// Permet de bloquer le trading les jours de forte agitation économique
        /// </summary>
        public bool UseHighImpact { get; set; }
        /// <summary>
        /// Temps en minute avant l'événement économique pour bloquer le trading (Quand il y a un événement HIGH impact)
        /// </summary>
        [DefaultValue(30)]
        public int BeforeEconomicMinHighStopper { get; set; }

        /// <summary>
        /// Temps en minute avant l'événement économique pour bloquer le trading (Quand il y a un événement MEDIUM impact)
        /// </summary>
        [DefaultValue(30)]
        public int BeforeEconomicMinMediumStopper { get; set; }

        /// <summary>
        /// Temps en minute avant l'événement économique pour bloquer le trading (Quand il y a un événement LOW impact)
        /// </summary>
        [DefaultValue(30)]
        public int BeforeEconomicMinLowStopper { get; set; }

        /// <summary>
        /// Action quand le trading est stop
        /// </summary>
        [DefaultValue(StopTradeAction.StopPositiveProfit)]
        public StopTradeAction StopTradeAction { get; set; }

        /// <summary>
        /// Si il faut utiliser la fonctionnalité de target
        /// </summary>
        public bool UseStopTradingWithTarget { get; set; }

        /// <summary>
        /// Type du target
        /// </summary>
        [DefaultValue(TargetDateType.Monthly)]
        public TargetDateType TargetDateType { get; set; }

        /// <summary>
        /// Ancien type du target
        /// </summary>
        public TargetDateType OldTargetDateType { get; set; }

        /// <summary>
        /// Gain du target en %
        /// </summary>
        [DefaultValue(5)]
        public double TargetWinPercentage { get; set; }


        /// <summary>
        /// Loose du target en %
        /// </summary>
        [DefaultValue(3)]
        public double TargetLoosePercentage { get; set; }


        /// <summary>
        /// Date du target last check
        /// </summary>
        public DateTime StartTargetDateTime { get; set; }

        /// <summary>
        /// Balance du target last check
        /// </summary>
        public double StartTargetBalance { get; set; }
        /// <summary>
        /// This array stays null until first read or first non-null assignment. The property falls
        /// back to WeekDayTradingModel.DayOfWeekArray.
        /// </summary>
        WeekDayTradingModel[] _weekdayTradingArray;

        /// <summary>
        /// Récupère les jours de la semaine
        /// </summary>
        public WeekDayTradingModel[] WeekdayTradingArray
        {
            // The default comes from WeekDayTradingModel.DayOfWeekArray and is cached here on
            // first read. Later reads return that cached array, not a fresh call.
            get { return _weekdayTradingArray ?? (_weekdayTradingArray = WeekDayTradingModel.DayOfWeekArray); }
            // Null is ignored, as with the other lazily created settings. The current array is
            // kept, or the day-of-week default is used if none was set.
            set
            {
                _weekdayTradingArray = value ?? _weekdayTradingArray ?? WeekDayTradingModel.DayOfWeekArray;
            }
        }

        /// <summary>
        /// This maps each modification kind to the message fragments that mark it. It stays null
        /// until first read or first non-null assignment.
        /// </summary>
        Dictionary<SmartBottyModificationType, string[]> _customModificatorTypeDictionary;

        /// <summary>
        /// Collection des endroit à modifier dans les messages custom
        /// </summary>
        public Dictionary<SmartBottyModificationType, string[]> CustomModificatorTypeDictionary
        {
            // The default holds exactly six keys, each with an empty array. Code can therefore
            // index StopLoss, TakeProfit1 to TakeProfit3, EntryPrice and Ignore without a
            // missing-key exception, as long as the dictionary was not replaced by one lacking
            // them.
            get
            {
                // This default must stay identical to the one in the setter below. The two are
                // written out separately, so adding a key in one place and not the other makes the
                // fallback differ depending on whether read or write happens first.
                return _customModificatorTypeDictionary ?? (_customModificatorTypeDictionary = new Dictionary<SmartBottyModificationType, string[]>
                {
                    { SmartBottyModificationType.StopLoss , new string[0]},
                    { SmartBottyModificationType.TakeProfit1 , new string[0]},
                    { SmartBottyModificationType.TakeProfit2 , new string[0]},
                    { SmartBottyModificationType.TakeProfit3 , new string[0]},
                    { SmartBottyModificationType.EntryPrice , new string[0]},
                    { SmartBottyModificationType.Ignore , new string[0]}
                });
            }
            // A non-null dictionary is stored as given, even if it lacks some of the six keys.
            // Keys are not merged with the default, so a partial dictionary from a file can make
            // lookups of the absent kinds fail.
            set
            {
                // Null keeps the existing dictionary, or builds the six-key default if none exists
                // yet.
                _customModificatorTypeDictionary = value ?? _customModificatorTypeDictionary ?? new Dictionary<SmartBottyModificationType, string[]>
                {
                    { SmartBottyModificationType.StopLoss , new string[0]},
                    { SmartBottyModificationType.TakeProfit1 , new string[0]},
                    { SmartBottyModificationType.TakeProfit2 , new string[0]},
                    { SmartBottyModificationType.TakeProfit3 , new string[0]},
                    { SmartBottyModificationType.EntryPrice , new string[0]},
                    { SmartBottyModificationType.Ignore , new string[0]}
                };
            }
        }

        /// <summary>
        /// This list is created lazily, so it stays null until first read or first non-null
        /// assignment.
        /// </summary>
        private List<BadHostModel> _badHostModel;

        /// <summary>
        /// Liste des exchanges qui ne chargent pas
        /// </summary>
        public List<BadHostModel> BadHostModel
        {
            // The getter returns the stored list itself, not a copy. Items added through the
            // returned reference are kept in these settings.
            get { return _badHostModel ?? (_badHostModel = new List<BadHostModel>()); }
            // Null is ignored, so a missing value in a settings file keeps any list already
            // present instead of clearing it.
            set { _badHostModel = value ?? _badHostModel ?? new List<BadHostModel>(); }
        }

        /// <summary>
        /// change la valeur du stop loss
        /// </summary>
        public bool OverrideSLPips { get; set; }

        /// <summary>
        /// change la valeur du stop loss
        /// </summary>
        [DefaultValue(40)]
        public int OverrideSLPipsValue { get; set; }

        /// <summary>
        /// change la valeur du take profit
        /// </summary>
        public bool OverrideTPPips { get; set; }

        /// <summary>
        /// Autorise le trading du bot si le signal a été trouvé plus de 10 secondes dans le passé
        /// </summary>
        [DefaultValue(false)]
        public bool AllowTradingFuture { get; set; }

        /// <summary>
        /// change la valeur du take profit
        /// </summary>
        [DefaultValue(40)]
        public int OverrideTPPipsValue { get; set; }

        /// <summary>
        /// SL minimum 
        /// </summary>
        [DefaultValue(20)]
        public int MinSLSize { get; set; }

        /// <summary>
        /// Utilise la propriété MinSLSize
        /// </summary>
        public bool UseMinSLSize { get; set; }

        /// <summary>
        /// Utilise la propriété MaxSLSize
        /// </summary>
        public bool UseMaxSLSize { get; set; }

        /// <summary>
        /// SL maximum 
        /// </summary>
        [DefaultValue(50)]
        public int MaxSLSize { get; set; }

        /// <summary>
        /// Lots pour TP1
        /// </summary>
        public double RiskLotsTP1 { get; set; }

        /// <summary>
        /// Lots pour TP2
        /// </summary>
        public double RiskLotsTP2 { get; set; }

        /// <summary>
        /// Lots pour TP3
        /// </summary>
        public double RiskLotsTP3 { get; set; }

        /// <summary>
        /// Pourcentage pour TP1
        /// </summary>
        public double RiskPercentageTP1 { get; set; }

        /// <summary>
        /// Pourcentage pour TP2
        /// </summary>
        public double RiskPercentageTP2 { get; set; }

        /// <summary>
        /// Pourcentage pour TP3
        /// </summary>
        public double RiskPercentageTP3 { get; set; }

        /// <summary>
        /// Affiche les chats avec channel visible
        /// </summary>
        [DefaultValue(true)]
        public bool ShowOnlyChannels { get; set; }


        /// <summary>
        /// Si le mode avancé est activé
        /// </summary>
        [DefaultValue(false)]
        public bool AdvancedMode { get; set; }

        /// <summary>
        /// si il faut re load l'alias de RAISE GROUP
        /// </summary>
        [DefaultValue(false)]
        public bool ReloadAliasRaiseGroup { get; set; }


        /// <summary>
        /// Alias list
        /// </summary>
        readonly List<BrokerAliasItem> _brokerPairAliasList;

        /// <summary>
        /// Obtient les alias par broker
        /// </summary>
        public BrokerAliasItem[] BrokerPairAliasList
        {
            // Reads are sorted by Pair and copied into a new array each time. The order callers
            // see is never the insertion order, and editing the array does not change the stored
            // list.
            get { return _brokerPairAliasList.OrderBy(i => i.Pair).ToArray(); }
            // As with ForwardChats, assigning appends instead of replacing. Assign null to clear
            // before assigning a replacement set, or the aliases accumulate.
            set
            {
                // Null is the only value that empties the alias list.
                if (value is null)
                {
                    _brokerPairAliasList.Clear();
                    return;
                }

                // Aliases are appended with no duplicate check, so the same broker/pair entry can
                // appear several times in the sorted output.
                _brokerPairAliasList.AddRange(value);
            }
        }

        /// <summary>
        /// Symbol list
        /// </summary>
        readonly List<PairModel> _pairModelList;

        /// <summary>
        /// Liste des paires
        /// </summary>
        public PairModel[] PairModelList
        {
            // Reads are sorted by Symbol and returned as a fresh array, so mutating the result has
            // no effect on the stored pairs.
            get { return _pairModelList.OrderBy(i => i.Symbol).ToArray(); }
            // This setter appends. Two assignments without a null in between leave both sets of
            // pairs in the list.
            set
            {
                // Null clears the stored pairs; after that the getter returns an empty array.
                if (value is null)
                {
                    _pairModelList.Clear();
                    return;
                }

                // Pairs are added without checking for symbols already present.
                _pairModelList.AddRange(value);
            }
        }

        /// <summary>
        /// Liste du calendrier économique
        /// </summary>
        List<EconomicCalendarModel> _economicCalendarList;

        /// <summary>
        /// Liste de tous les évènements sans filtre
        /// </summary>
        public List<EconomicCalendarModel> EconomicCalendarList
        {
            // The getter hands out the stored list itself, not a copy. Adding or removing events
            // through it changes these settings directly.
            get { return _economicCalendarList ?? (_economicCalendarList = new List<EconomicCalendarModel>()); }
            // A null assignment never clears the calendar; it keeps the current list or creates an
            // empty one. Assign an empty list to clear it.
            set { _economicCalendarList = value ?? _economicCalendarList ?? new List<EconomicCalendarModel>(); }
        }

        /// <summary>
        /// Dernière vérification du calendrier économique
        /// </summary>
        public DateTime? LastCheckEconomicCalendar { get; set; }

        /// <summary>
        /// Partial closure percentage
        /// </summary>
        [DefaultValue(25)]
        public int PartialClosure { get; set; }

        /// <summary>
        /// Partial closure percentage
        /// </summary>
        [DefaultValue(25)]
        public int PartialClosureTP1 { get; set; }

        /// <summary>
        /// Partial closure percentage
        /// </summary>
        [DefaultValue(25)]
        public int PartialClosureTP2 { get; set; }

        /// <summary>
        /// Partial closure percentage
        /// </summary>
        [DefaultValue(25)]
        public int PartialClosureTP3 { get; set; }

        /// <summary>
        /// % de risque par trade
        /// </summary>
        [DefaultValue(3)]
        public double RiskPercentage { get; set; }


        /// <summary>
        /// % de risque par trade risqué
        /// </summary>
        [DefaultValue(1.5)]
        public double RiskyTradePercentageRisk { get; set; }

        /// <summary>
        /// Min micro lots
        /// </summary>
        [DefaultValue(0.01)]
        public double RiskPercentageLots { get; set; }

        /// <summary>
        /// Send Tp1
        /// </summary>
        [DefaultValue(true)]
        public bool SendTP1 { get; set; }

        /// <summary>
        /// Send Tp2
        /// </summary>
        [DefaultValue(true)]
        public bool SendTP2 { get; set; }

        /// <summary>
        /// Send Tp3
        /// </summary>
        public bool SendTP3 { get; set; }

        /// <summary>
        /// Slappage for metatrader
        /// </summary>
        [DefaultValue(5)]
        public int Slippage { get; set; }

        /// <summary>
        /// Smart entry value
        /// </summary>
        [DefaultValue(50)]
        public int SmartEntry { get; set; }

        /// <summary>
        /// Smart pips value
        /// </summary>
        [DefaultValue(20)]
        public int SmartPips { get; set; }

        /// <summary>
        /// Smart shift value
        /// </summary>
        [DefaultValue(2)]
        public int SmartShiftValue { get; set; }

        /// <summary>
        /// Smart SL value
        /// </summary>
        [DefaultValue(15)]
        public int SmartSLValue { get; set; }

        /// <summary>
        /// Smart trailing stop value
        /// </summary>
        [DefaultValue(5)]
        public int SmartTrailingStopValue { get; set; }

        /// <summary>
        /// Numero de téléphone
        /// </summary>
        public string TelephoneCountryNumberTelegram { get; set; }

        /// <summary>
        /// Pays TELEGRAM
        /// </summary>
        public string TelephoneCountryTelegram { get; set; }

        /// <summary>
        /// Numéro TELEGRAM
        /// </summary>
        public string TelephoneNumberTelegram { get; set; }

        /// <summary>
        /// Trade Risk
        /// </summary>
        [DefaultValue(MainTradeRisk.EachChannel)]
        public MainTradeRisk TradeRisk { get; set; }

        /// <summary>
        /// Champ pour mettre à jour le tutorial
        /// </summary>
        public bool TutorialPending { get; set; }

        /// <summary>
        /// Utilise la propriété MaxTradeCount
        /// </summary>
        public bool UseMaxTradeCount { get; set; }

        /// <summary>
        /// Partial closure
        /// </summary>
        public bool UsePartialClosure { get; set; }

        /// <summary>
        /// Use Partial closure on smart pips
        /// </summary>
        public bool UsePartialClosureSmartPips { get; set; }

        /// <summary>
        /// Use Partial closure on smart entry
        /// </summary>
        public bool UsePartialClosureSmartEntry { get; set; }

        /// <summary>
        /// Use Partial closure on smart secure
        /// </summary>
        public bool UsePartialClosureSmartSecure { get; set; }

        /// <summary>
        /// Identité utilisateur
        /// </summary>
        public LicenseModel UserIdentity { get; set; }

        /// <summary>
        /// Smart close
        /// </summary>
        public bool UserSmartClose { get; set; }

        /// <summary>
        /// Smart close half of the trade
        /// </summary>
        public bool UseSmartCloseHalf { get; set; }

        /// <summary>
        /// Use Smart entry
        /// </summary>
        public bool UseSmartEntry { get; set; }

        /// <summary>
        /// Smart entry mode
        /// </summary>
        [DefaultValue(SmartEntryType.Pips)]
        public SmartEntryType SmartEntryType { get; set; }

        /// <summary>
        /// Use Smart launch
        /// </summary>
        public bool UseSmartLaunch { get; set; }

        /// <summary>
        /// Smart launch percentage
        /// </summary>
        [DefaultValue(100)]
        public int SmartLaunchPercentage { get; set; }

        /// <summary>
        /// Smart notification
        /// </summary>
        [DefaultValue(true)]
        public bool UseSmartNotification { get; set; }

        /// <summary>
        /// Allow smart pips to modify sl and tp
        /// </summary>
        public bool AllowSmartEdit { get; set; }

        /// <summary>
        /// Smart pips
        /// </summary>
        public bool UseSmartPips { get; set; }

        /// <summary>
        /// Smart secure profit
        /// </summary>
        [DefaultValue(true)]
        public bool UseSmartSecurise { get; set; }

        /// <summary>
        /// Smart breakeven
        /// </summary>
        public bool UseSmartBreakeven { get; set; }

        /// <summary>
        /// Smart shift
        /// </summary>
        public bool UseSmartShift { get; set; }

        /// <summary>
        /// Smart SL
        /// </summary>
        [DefaultValue(false)]
        public bool UseSmartSL { get; set; }

        /// <summary>
        /// Smart TP multiple
        /// </summary>
        [DefaultValue(true)]
        public bool UseSmartTPMultiple { get; set; }

        /// <summary>
        /// Smart TP unique
        /// </summary>
        public bool UseSmartTPUnique { get; set; }


        /// <summary>
        /// Smart trailing stop
        /// </summary>
        public bool UseSmartTrailingStop { get; set; }

        /// <summary>
        /// Pips du SL open
        /// </summary>
        [DefaultValue(50)]
        [Obsolete]
        public int SlOpenPips { get; set; }

        /// <summary>
        /// Remplace le TP3 par la dernière valeur
        /// </summary>
        [DefaultValue(false)]
        public bool ReplaceTP3ByLast { get; set; }


        /// <summary>
        /// Création d'ordre en attente
        /// </summary>
        public bool SmartPendingOrders { get; set; }

        /// <summary>
        /// Prend les trades avec SL open
        /// </summary>
        public bool TakeSLOpen { get; set; }

        /// <summary>
        /// Prend les trades avec TP open
        /// </summary>
        [DefaultValue(true)]
        public bool TakeTpOpen { get; set; }

        /// <summary>
        /// Watch for duplicate trade that are close to each other
        /// </summary>
        [DefaultValue(true)]
        public bool DuplicateProtection { get; set; }


        /// <summary>
        /// Smart risky trade
        /// </summary>
        public bool UseSmartRiskyTrade { get; set; }

        /// <summary>
        /// Expiration des ordres en attente (jours)
        /// </summary>
        [DefaultValue(30)]
        public int PendingOrderExpirationDays { get; set; }


        /// <summary>
        /// Expiration des ordres en attente (heures)
        /// </summary>
        public int PendingOrderExpirationHours { get; set; }

        /// <summary>
        /// Expiration des ordres en attente (minutes)
        /// </summary>
        public int PendingOrderExpirationMinuts { get; set; }

        /// <summary>
        /// Pips du TP open
        /// </summary>
        [DefaultValue(100)]
        [Obsolete]
        public int TpOpenPips { get; set; }

        /// <summary>
        /// Mode de risque par TP
        /// </summary>
        [DefaultValue(TPTradeRisk.Percentage)]
        public TPTradeRisk TradeRiskTP { get; set; }

        /// <summary>
        /// Chemin du metatrader
        /// </summary>
        public MetatraderPaths MetatraderPath { get; set; }

        /// <summary>
        /// Lancer Metatrader avec Botty quand le bot est lancé
        /// </summary>
        [DefaultValue(true)]
        public bool OpenMetatraderWithBotty { get; set; }

        /// <summary>
        /// Close Metatrader with Botty quand le bot est fermé
        /// </summary>
        [DefaultValue(true)]
        public bool CloseMetatraderWithBotty { get; set; }

        /// <summary>
        /// Subscription Duration of Account
        /// </summary>
        public int AccountAmount { get; set; }

        /// <summary>
        /// Subscription Currency of Account
        /// </summary>
        public AccountCurrency AccountCurrency { get; set; }

        /// <summary>
        /// Add action on the websocket
        /// </summary>
        public bool AD876saF__sa { get; set; }

        /// <summary>
        /// Adapt broker spread en fonction de l'écart envoyé par le channel
        /// </summary>
        public bool AdaptBrokerSpread { get; set; }

        /// <summary>
        /// Permet de modifier le TP
        /// </summary>
        [DefaultValue(true)]
        public bool AllowModifyTP { get; set; }

        /// <summary>
        /// Si il faut utiliser le dernier TP
        /// </summary>
        public bool AlwaysTakeLastTP { get; set; }

        /// <summary>
        /// Auto submit
        /// </summary>
        public bool Autosubmit { get; set; }


        /// <summary>
        /// Le bot
        /// </summary>
        public TelegramBot Bot { get; set; }

        /// <summary>
        /// Account tradingBroker Name
        /// </summary>
        public string BrokerName { get; set; }

        /// <summary>
        /// Étape courante du tutorial
        /// </summary>
        public TutorialSteps CurrentTutorialStep { get; set; }

        /// <summary>
        /// Si il faut diviser les lots par TP
        /// </summary>
        public bool DivideLotByTpCount { get; set; }

        /// <summary>
        /// Divise le pourcentage par le nombre de tp
        /// </summary>
        public bool DividePercentageByTpCount { get; set; }

        /// <summary>
        /// Si il faut dupliquer les positions
        /// </summary>
        public bool DuplicateTrade { get; set; }

        /// <summary>
        /// Modification du SL en live si il est dans la tolérance
        /// </summary>
        [DefaultValue(false)]
        public bool AllowModifySL { get; set; }


        /// <summary>
        /// Valeur de duplication des positions
        /// </summary>
        [DefaultValue(0)]
        public int DuplicateTradeValue { get; set; }

        /// <summary>
        /// Eula General
        /// </summary>
        EULAModel _eula;

        /// <summary>
        /// Eula General
        /// </summary>
        public EULAModel EULA
        {
            // The agreement model is created on first read, so callers never receive null and
            // always get the same instance afterwards.
            get { return _eula ?? (_eula = new EULAModel()); }
            // A null assignment keeps the current agreement state instead of resetting it.
            set { _eula = value ?? _eula ?? new EULAModel(); }
        }

        /// <summary>
        /// Eula TPSLOPEN
        /// </summary>
        public EULAModel EULATpSlOpen
        {
            // The backing field _eulaTpSlOpen is declared near the constructor. It follows the
            // same lazy pattern: created on first read, same instance afterwards.
            get { return _eulaTpSlOpen ?? (_eulaTpSlOpen = new EULAModel()); }
            // Null keeps the existing agreement state for this feature.
            set { _eulaTpSlOpen = value ?? _eulaTpSlOpen ?? new EULAModel(); }
        }

        /// <summary>
        /// Eula OneClickingMode
        /// </summary>
        public EULAModel EULAOneClickingMode
        {
            // The backing field _eulaOneClickingMode is declared near the constructor. It is
            // created on first read and never returned as null.
            get { return _eulaOneClickingMode ?? (_eulaOneClickingMode = new EULAModel()); }
            // Null keeps the existing agreement state for this mode.
            set { _eulaOneClickingMode = value ?? _eulaOneClickingMode ?? new EULAModel(); }
        }

        /// <summary>
        /// Interect with Bot
        /// </summary>
        public bool ReversePriceAction;

        /// <summary>
        /// Interect with Bot
        /// </summary>
        public bool OneClickingMode;

        /// <summary>
        /// Premier lancement du logiciel
        /// </summary>
        [DefaultValue(true)]
        public bool FirstLaunch { get; set; }

        /// <summary>
        /// Mise à jour de metatrader
        /// </summary>
        [DefaultValue(false)]
        public bool ShouldUpdadeMetatrader { get; set; }

        /// <summary>
        /// Si il faut mettre à jour les lots minimum
        /// </summary>
        [DefaultValue(false)]
        public bool ShouldSetMinLots { get; set; }

        /// <summary>
        /// Langue de l'application
        /// </summary>
        public Language LocalizationLanguage { get; set; }

        /// <summary>
        /// Count maximum par tenailles et max de ma position en temps réel
        /// </summary>
        [DefaultValue(10)]
        public int MaxTradeCount { get; set; }

        /// <summary>
        /// Si MetaTrader choisi est le 4 ou 5
        /// </summary>
        [DefaultValue(Metatrader.MT4)]
        public Metatrader MetaTraderChoice { get; set; }

        /// <summary>
        /// Override balance
        /// </summary>
        public bool OverrideBalance { get; set; }

        /// <summary>
        /// Si le bot détecte metatrader qu'il est sur l'ancien
        /// </summary>
        public bool IsMetatraderLegacy { get; set; }

        /// <summary>
        /// Si il faut activer le metatrader legacy
        /// </summary>
        public bool LegacyEnabled { get; set; }

        /// <summary>
        /// Si le metatrader legacy est relancé
        /// </summary>
        public bool MetatraderLegacyRestarted { get; set; }

        /// <summary>
        /// Si il faut insérer le comment de BOTTY sur le broker MetaTrader
        /// Concernes surtout les propfirms
        /// </summary>
        public bool NotInsertComment { get; set; }

        /// <summary>
        /// Un bug est survenu sur certains brokers VT MARKET
        /// </summary>
        public bool VtMarketServerWorkaround { get; set; }

        /// <summary>
        /// Un seul trade par paire
        /// </summary>
        public bool UseUniqueTradePerPair { get; set; }

        /// <summary>
        /// Action quand un TP est atteint
        /// </summary>
        public bool UseWhenTpIsHit { get; set; }

        /// <summary>
        /// Breakeven unique
        /// </summary>
        public bool UseUniqueBreakeven { get; set; }

        /// <summary>
        /// Mode avancé des alias
        /// </summary>
        [Obsolete]
        public bool AdvancedModeAlias { get; set; }

        /// <summary>
        /// Log dans un fichier
        /// </summary>
        [DefaultValue(true)]
        public bool LogToFileEnabled { get; set; }

        /// <summary>
        /// Utilisateur metatrader
        /// </summary>
        public long MetatraderUser { get; set; }

        /// <summary>
        /// Serveur metatrader
        /// </summary>
        public string MetatraderServer { get; set; }

        /// <summary>
        /// Société metatrader
        /// </summary>
        public string MetatraderCompany { get; set; }

        /// <summary>
        /// Hôtes metatrader
        /// </summary>
        public string[] MetatraderHosts { get; set; }

        /// <summary>
        /// Port metatrader
        /// </summary>
        [DefaultValue(443)]
        public int MetatraderPort { get; set; }

        /// <summary>
        /// Si la mise à jour de metatrader est faite
        /// </summary>
        public bool UpgradeMetatraderDone { get; set; }


        /// <summary>
        /// These are the backing fields for EULAOneClickingMode and EULATpSlOpen. They start null
        /// and are filled lazily by the properties.
        /// </summary>
        private EULAModel _eulaOneClickingMode;
        private EULAModel _eulaTpSlOpen;
        /// <summary>
        /// The constructor assigns the defaults by hand, because a DefaultValue attribute does not
        /// set a property's value by itself. Each value here should match the attribute on its
        /// property; if one changes without the other, code that reads the attribute and code that
        /// relies on a freshly constructed object see different defaults.
        /// </summary>
        public Options()
        {
            // This must run before anything assigns ForwardChats, because that setter calls Clear
            // or AddRange on this list.
            _telegramForwardChatList = new List<TelegramChat>();
            FixTelegramDuplicate = false;
            GabPipsPendingOrder = 10;
            AfterEconomicMinHigh = 30;
            AfterEconomicMinMedium = 30;
            AfterEconomicMinLow = 30;
            BeforeEconomicMinHigh = 30;
            BeforeEconomicMinMedium = 30;
            BeforeEconomicMinLow = 30;
            BeforeEconomicMinHighStopper = 30;
            BeforeEconomicMinMediumStopper = 30;
            BeforeEconomicMinLowStopper = 30;
            StopTradeAction = StopTradeAction.StopPositiveProfit;
            TargetDateType = TargetDateType.Monthly;
            TargetWinPercentage = 5;
            TargetLoosePercentage = 3;
            // Stop-loss and take-profit overrides both start at 40 pips but stay inactive while
            // OverrideSLPips and OverrideTPPips are false, which they are by default.
            OverrideSLPipsValue = 40;
            AllowTradingFuture = false;
            OverrideTPPipsValue = 40;
            // The minimum stop-loss size of 20 is below the maximum of 50, so enabling both limits
            // still leaves a usable range. Keep MinSLSize no larger than MaxSLSize when changing
            // these.
            MinSLSize = 20;
            MaxSLSize = 50;
            ShowOnlyChannels = true;
            AdvancedMode = false;
            ReloadAliasRaiseGroup = false;
            // This sets an obsolete property and will raise an obsolete-member warning. It is kept
            // so that a freshly constructed object still holds the old default.
            SlOpenPips = 50;
            ReplaceTP3ByLast = false;
            TakeTpOpen = true;
            DuplicateProtection = true;
            PendingOrderExpirationDays = 30;
            // This sets an obsolete property, assigned here for the same reason as SlOpenPips.
            TpOpenPips = 100;
            TradeRiskTP = TPTradeRisk.Percentage;
            OpenMetatraderWithBotty = true;
            CloseMetatraderWithBotty = true;
            // Both sorted lists must exist before their setters run, because those setters call
            // Clear or AddRange without a null check.
            _brokerPairAliasList = new List<BrokerAliasItem>();
            _pairModelList = new List<PairModel>();
            AllowModifyTP = true;
            AlwaysTakeLastTP = false;
            AllowModifySL = false;
            DuplicateTradeValue = 0;
            FirstLaunch = true;
            ShouldUpdadeMetatrader = false;
            ShouldSetMinLots = false;
            LocalizationLanguage = Language.English;
            MaxTradeCount = 10;
            MetaTraderChoice = Metatrader.MT4;
            // All four partial closure percentages start at 25. Used together across TP1 to TP3
            // they close 75 percent of the position, leaving 25 percent open.
            PartialClosure = 25;
            PartialClosureTP1 = 25;
            PartialClosureTP2 = 25;
            PartialClosureTP3 = 25;
            // This sets the per-trade risk to 3 percent and the reduced risk for trades flagged as
            // risky to 1.5 percent, half the normal value.
            RiskPercentage = 3.0;
            RiskyTradePercentageRisk = 1.5;
            // The minimum lot size starts at 0.01.
            RiskPercentageLots = 0.01;
            // TP1 and TP2 are sent by default, while SendTP3 is left false, matching its lack of a
            // DefaultValue attribute.
            SendTP1 = true;
            SendTP2 = true;
            Slippage = 5;
            SmartEntry = 50;
            SmartPips = 20;
            SmartShiftValue = 2;
            SmartSLValue = 15;
            SmartTrailingStopValue = 5;
            TradeRisk = MainTradeRisk.EachChannel;
            UseMaxTradeCount = false;
            UsePartialClosureSmartPips = false;
            UsePartialClosureSmartEntry = false;
            UsePartialClosureSmartSecure = false;
            // A fresh LicenseModel is created so UserIdentity is not null on a new object. Unlike
            // the lazily created settings, its setter accepts null, so it can still be set back to
            // null later.
            UserIdentity = new LicenseModel();
            SmartEntryType = SmartEntryType.Pips;
            // A smart launch percentage of 100 applies the full value; it has no effect until
            // UseSmartLaunch is turned on.
            SmartLaunchPercentage = 100;
            UseSmartNotification = true;
            UseSmartSecurise = true;
            UseSmartSL = false;
            UseSmartTPMultiple = true;
            LogToFileEnabled = true;
            // The terminal port defaults to 443, matching its DefaultValue attribute.
            MetatraderPort = 443;
        }
    }
}
