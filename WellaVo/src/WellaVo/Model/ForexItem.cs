/*
 * Holds one trade signal split into up to three take-profit legs (TP1 to TP3), each with its own
 * lots, order number, stop-loss amount and status flags. Setters keep related values in step: the
 * combined Lots and StopLossValue write to all three legs, each leg's lots are rounded by
 * MoneyManager, and each order-number setter records the number in ListOrderNumber. The
 * TP1IsAvailable to TP3IsAvailable checks combine SettingsManager.Options with the forward chat
 * found through MessageID to decide which legs count. ToString uses those checks to build a
 * summary message, Description and ToCSV give a label and a semicolon-separated row, and Clone
 * makes a JSON copy that gets a new identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaVo.Managers;
using WellaVo.Model.Enums;
using WellaVo.Model.SmartBotty;
using WellaVo.Settings;
using Bot.Resources;
using Newtonsoft.Json;

namespace WellaVo.Model
{
    public class ForexItem

    {

        /// <summary>
        /// Falls back to Symbol whenever Alias is null or empty, so Alias "Gold" shows "Gold" while
        /// Alias "" shows Symbol.
        /// </summary>
        public string SymbolOrAlias
        {
            get
            {
                return (string.IsNullOrEmpty(Alias) ? Symbol : Alias);
            }
        }

        /// <summary>
        /// The constructor body runs after the property initializers, so the six iteration counters
        /// start at 1 even though three of them declare "= 0". SmartSL is also created here, so the
        /// lazy getter further down only matters after a null is assigned.
        /// </summary>
        public ForexItem()
        {
            ID = Guid.NewGuid();


            SmartPipsIterationTP2 = 1;
            SmartTrailingStopIterationTP3 = 1;
            TicketID = -1;
            CreationDate = DateTime.Now;

            SmartTrailingStopIterationTP1 = 1;
            SmartPipsIterationTP3 = 1;
            SmartTrailingStopIterationTP2 = 1;
            SmartSL = new SmartSL();
            SmartPipsIterationTP1 = 1;
        }
        public RestClientBotty.ActionType ActionType { get; set; }
        public bool IsSmartPendingOrderTrade { get; set; }
        public string Alias { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? EndDateTP1 { get; set; } = null;
        public DateTime? EndDateTP2 { get; set; } = null;
        public DateTime? EndDateTP3 { get; set; } = null;
        public bool SLModified { get; set; }
        public bool TP1Modified { get; set; }
        public bool HasTP1 { get; set; }
        public bool HasTP2 { get; set; }
        public bool HasTP3 { get; set; }
        public bool IsRiskyTrade { get; set; }
        public Guid ID { get; set; }
        public bool IsPendingTP2 { get; set; }
        public bool IsPendingTP3 { get; set; }
        public string ErrorTP3 { get; set; }
        public string ErrorTP2 { get; set; }
        public bool IsSLOpen { get; set; }
        public bool IsTP1Open { get; set; }
        public bool IsTP2Open { get; set; }
        public bool IsTP3Open { get; set; }
        public bool MartingaleEnabled { get; set; }
        private List<long> _ListOrderNumber;
        /// <summary>
        /// The list is never null. The getter creates it on first use. Assigning null keeps the
        /// current list, or starts an empty one if there is none, so the order-number setters can
        /// always add to it.
        /// </summary>
        public List<long> ListOrderNumber { get => _ListOrderNumber ?? (_ListOrderNumber = new()); set => _ListOrderNumber = value ?? _ListOrderNumber ?? new List<long>(); }

        /// <summary>
        /// Reading Lots returns only LotsTP1. Assigning it passes the same value through all three
        /// leg setters, and each setter rounds it separately.
        /// </summary>
        public decimal Lots { get => LotsTP1; set => LotsTP1 = LotsTP2 = LotsTP3 = value; }
        public double LotStep { get; set; } = 0;
        private decimal _LotsTP1;
        private decimal _LotsTP2;
        private decimal _LotsTP3;
        /// <summary>
        /// Rounds to 3 decimals when MoneyManager.IsSyntheticAndTreeDigit(this) is true and to 2
        /// otherwise, so 0.1234 becomes 0.123 or 0.12. The check runs only at assignment, so
        /// changing other fields later does not re-round a stored value.
        /// </summary>
        public decimal LotsTP1
        {
            get => _LotsTP1;
            set => _LotsTP1 = Math.Round(value, MoneyManager.IsSyntheticAndTreeDigit(this) ? 3 : 2);
        }

        public decimal LotsTP2
        {
            get => _LotsTP2;
            set => _LotsTP2 = Math.Round(value, MoneyManager.IsSyntheticAndTreeDigit(this) ? 3 : 2);
        }
        public decimal LotsTP3
        {
            get => _LotsTP3;
            set => _LotsTP3 = Math.Round(value, MoneyManager.IsSyntheticAndTreeDigit(this) ? 3 : 2);
        }
        public string MessageID { get; set; }
        public long ChannelID { get; set; }
        public string FirebaseID { get; set; }
        public double MinLot { get; set; } = 0;
        public long TicketID { get; set; }

        private long _OrderNumberTP1;
        private long _OrderNumberTP2;
        private long _OrderNumberTP3;
        /// <summary>
        /// Besides storing the value, the setter appends it to ListOrderNumber unless it is already
        /// there. Reassigning a leg keeps the old number in the list: setting 5 and then 7 leaves
        /// both 5 and 7. A value of 0 is added like any other.
        /// </summary>
        public long OrderNumberTP1
        {
            get => _OrderNumberTP1;
            set
            {
                _OrderNumberTP1 = value;
                if (!ListOrderNumber.Contains(value)) ListOrderNumber.Add(value);
            }
        }
        /// <summary>
        /// Same bookkeeping as OrderNumberTP1, and it shares the same ListOrderNumber, so one
        /// number used by two legs appears in the list only once.
        /// </summary>
        public long OrderNumberTP2
        {
            get => _OrderNumberTP2;
            set
            {
                _OrderNumberTP2 = value;
                if (!ListOrderNumber.Contains(value)) ListOrderNumber.Add(value);
            }
        }
        /// <summary>
        /// Same bookkeeping as the other two legs, sharing their list.
        /// </summary>
        public long OrderNumberTP3
        {
            get => _OrderNumberTP3;
            set
            {
                _OrderNumberTP3 = value;
                if (!ListOrderNumber.Contains(value)) ListOrderNumber.Add(value);
            }
        }
        public double Profit { get; set; }
        public double Balance { get; set; }
        public bool SmartBreakevenHit { get; set; }
        public bool SmartEntryTP1Moved { get; set; }
        public bool SmartEntryTP2Moved { get; set; }
        public bool SmartEntryTP3Moved { get; set; }
        public int SmartPipsIterationTP1 { get; set; } = 0;

        public int SmartTrailingStopIterationTP1 { get; set; }

        public int SmartPipsIterationTP2 { get; set; } = 0;
        public int SmartTrailingStopIterationTP2 { get; set; }
        public string QuoteHomeCurrency { get; set; }
        public decimal QuoteHomeCurrencyValue { get; set; }
        public bool TP1ModificationFailed { get; set; }
        public bool TP2ModificationFailed { get; set; }
        public bool TP3ModificationFailed { get; set; }
        public int SmartPipsIterationTP3 { get; set; } = 0;
        public int SmartTrailingStopIterationTP3 { get; set; }
        private SmartSL _smartSL;
        /// <summary>
        /// Assigning null is stored as is, but the next read creates and keeps a fresh SmartSL, so
        /// readers never get null.
        /// </summary>
        public SmartSL SmartSL { get => _smartSL ?? (_smartSL = new SmartSL()); set => _smartSL = value; }

        public bool SmartTP1WasSet { get; set; }
        public bool SmartTP2WasSet { get; set; }

        public bool SmartTP1WasSetForTP2 { get; set; }
        public bool SmartTP1WasSetForTP3 { get; set; }

        public decimal SlPips { get; set; }
        public bool TPMultipleSkipLoggedTP2 { get; set; }
        public bool TPMultipleSkipLoggedTP3 { get; set; }

        public decimal StopLoss { get; set; }

        public decimal StopLossSmartLaunchTP2 { get; set; }
        public decimal SymbolValueSmartLaunchTP2 { get; set; }

        public decimal StopLossSmartLaunchTP3 { get; set; }
        public decimal SymbolValueSmartLaunchTP3 { get; set; }

        /// <summary>
        /// Works like Lots. Reading returns the TP1 amount, and assigning copies the value to all
        /// three legs without rounding.
        /// </summary>
        public decimal StopLossValue
        {
            get => StopLossValueTP1;
            set => StopLossValueTP1 = StopLossValueTP2 = StopLossValueTP3 = value;
        }
        public decimal StopLossValueTP1 { get; set; }
        public decimal StopLossValueTP2 { get; set; }
        public decimal StopLossValueTP3 { get; set; }
        /// <summary>
        /// The lower Order places Symbol ahead of the default-ordered properties when
        /// Newtonsoft.Json writes this item.
        /// </summary>
        [JsonProperty(Order = -2)]
        public string Symbol { get; set; }


        public string SymbolBase { get; set; }

        public string SymbolQuote { get; set; }


        public decimal SymbolValue { get; set; }


        public decimal TP1 { get; set; }

        public bool TP1Canceled { get; set; }
        public bool TP1Finish { get; set; }
        public decimal TP1WinValue { get; set; }
        public decimal TP2 { get; set; }


        public bool TP2Canceled { get; set; }
        public bool TP2Finish { get; set; }
        public decimal TP2WinValue { get; set; }
        public decimal TP3 { get; set; }

        public bool TP3Canceled { get; set; }
        public bool TP3Finish { get; set; }
        public decimal TP3WinValue { get; set; }

        public DateTime? TradeDate { get; set; }

        public DateTime? CloseTimeTP1 { get; set; }
        public DateTime? CloseTimeTP2 { get; set; }
        public DateTime? CloseTimeTP3 { get; set; }

        public bool WasPartialTP1toTP2 { get; set; }
        public bool WasPartialTP1toTP3 { get; set; }
        public bool WasPartialTP2toTP3 { get; set; }
        public bool UniqueTp1WasBE { get; set; }
        public bool UniqueTp1WasBETP3 { get; set; }
        public bool UniqueTp2WasBE { get; set; }
        public string OriginalMessage { get; set; }
        public long CustomMessageID { get; set; }

        /// <summary>
        /// Makes a deep copy by serializing and then deserializing with the shared
        /// SettingsManager.SerializerSettings, so only members those settings serialize are carried
        /// over. The lot setters run again on the copy and round the values again. The copy gets a
        /// new ID and creation time so it stays distinct from the source.
        /// </summary>
        public static ForexItem Clone(ForexItem forexItem)
        {
            var clone = JsonConvert.DeserializeObject<ForexItem>(JsonConvert.SerializeObject(forexItem, SettingsManager.SerializerSettings), SettingsManager.SerializerSettings);
            clone.ID = Guid.NewGuid();
            clone.CreationDate = DateTime.Now;
            return clone;
        }

        public string DescriptionValue { get; set; }
        /// <summary>
        /// Caches the result in DescriptionValue. An empty result is stored as "", which fails the
        /// IsNullOrEmpty test, so a trade with no matching chat or label repeats the lookup on
        /// every call.
        /// </summary>
        public string Description() 
        {
            if (!string.IsNullOrEmpty(DescriptionValue))
            {
                return DescriptionValue;
            }
            // Picks the first forward chat whose ChatID, as text, occurs anywhere inside
            // MessageID. The chat's Alias is preferred, then its Name, and if neither is set the
            // result is "".
            var from = SettingsManager.Options.ForwardChats.FirstOrDefault(a => MessageID.Contains(a.ChatID.ToString()));
            if (from == null)
            {
                DescriptionValue = "";
            }
            else if (!string.IsNullOrEmpty(from.Alias)) 
            {
                DescriptionValue = from.Alias;
            }
            else if (!string.IsNullOrEmpty(from.Name)) 
            {
                DescriptionValue = from.Name;
            }
            else
            {
                DescriptionValue = "";
            }
            return DescriptionValue;
        }

        /// <summary>
        /// Uses the same MessageID lookup as Description and returns NoSet when no forward chat
        /// matches. Otherwise it returns that chat's RiskChannel.
        /// </summary>
        public ChannelTradeRisk ChannelTradeRisk() 
        {
            var from = SettingsManager.Options.ForwardChats.FirstOrDefault(a => MessageID.Contains(a.ChatID.ToString()));
            return (from == null) ? Enums.ChannelTradeRisk.NoSet : from.RiskChannel;
        }

        /// <summary>
        /// Writes fields separated by ';' with a trailing ';'. A missing TradeDate is replaced by
        /// the current time, and a missing close time by the UIResources.lblNone text. The call to
        /// Description() may fill DescriptionValue as a side effect.
        /// </summary>
        public string ToCSV()
        {
            return $"{Description()};{Symbol};{ActionType};{Lots};{SymbolValue};{StopLoss};{TP1};{TP2};{TP3};{Profit};{Balance};" +
                $"{TradeDate ?? DateTime.Now};{CloseTimeTP1?.ToString() ?? Bot.Resources.UIResources.lblNone};{CloseTimeTP2?.ToString() ?? Bot.Resources.UIResources.lblNone};{CloseTimeTP3?.ToString() ?? Bot.Resources.UIResources.lblNone};";
        }

        /// <summary>
        /// The leg counts only if SendTP1 or AlwaysTakeLastTP is on and TP1 is nonzero. In
        /// EachChannel mode, a Dynamic channel with TpRisk set removes the leg when its TP1 risk is
        /// zero in the chosen unit, for example Lots mode with RiskLotsTP1 = 0.
        /// </summary>
        public bool TP1IsAvailable()
        {
            if (!SettingsManager.Options.SendTP1 && !SettingsManager.Options.AlwaysTakeLastTP)
            {
                return false;
            }

            if (TP1 != 0)
            {

                if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel)
                {
                    var chat = SettingsManager.Options.ForwardChats.FirstOrDefault(a => MessageID.Contains(a.ChatID.ToString()));
                    if (chat != null && chat.RiskChannel == Enums.ChannelTradeRisk.Dynamic && chat.TpRisk != null)
                    {
                        if ((chat.TpRisk.TradeRiskType == Enums.TPTradeRisk.Lots && chat.TpRisk.RiskLotsTP1 == 0) || ((chat.TpRisk.TradeRiskType == Enums.TPTradeRisk.Percentage) && (chat.TpRisk.RiskPercentageTP1 == 0)))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }
        public bool TP2IsAvailable()
        {
           if (!SettingsManager.Options.SendTP2 && !SettingsManager.Options.AlwaysTakeLastTP)
            {
                return false;
            }

            // A TP2 equal to TP1 counts only when SendTP1 is off. For example, TP1 = TP2 = 1.2000
            // with SendTP1 on gives false, so the same price is not listed twice.
            if (TP2 != 0 && (TP2 != TP1 || !SettingsManager.Options.SendTP1))
            {
                if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel)
                {
                    var chat = SettingsManager.Options.ForwardChats.FirstOrDefault(a => MessageID.Contains(a.ChatID.ToString()));
                    if (chat != null && chat.RiskChannel == Enums.ChannelTradeRisk.Dynamic && chat.TpRisk != null)
                    {
                        if ((chat.TpRisk.TradeRiskType == Enums.TPTradeRisk.Lots && chat.TpRisk.RiskLotsTP2 == 0) || ((chat.TpRisk.TradeRiskType == Enums.TPTradeRisk.Percentage) && (chat.TpRisk.RiskPercentageTP2 == 0)))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }
        public bool TP3IsAvailable()
        {
            if (!SettingsManager.Options.SendTP3 && !SettingsManager.Options.AlwaysTakeLastTP)
            {
                return false;
            }

            // TP3 counts when it differs from TP2, or, if it equals TP2, only when SendTP1 and
            // SendTP2 are off and TP3 also equals TP1. Tracing TP1 = 1.2 and TP2 = TP3 = 1.3 with
            // SendTP2 off: TP3 == TP2 and TP3 != TP1, so the result is false.
            if (TP3 != 0 && (TP3 != TP2 || (!SettingsManager.Options.SendTP2 && TP3 == TP1 && !SettingsManager.Options.SendTP1)))
            {
                if (SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel)
                {
                    var chat = SettingsManager.Options.ForwardChats.FirstOrDefault(a => MessageID.Contains(a.ChatID.ToString()));
                    if (chat != null && chat.RiskChannel == Enums.ChannelTradeRisk.Dynamic && chat.TpRisk != null)
                    {

                        if ((chat.TpRisk.TradeRiskType == Enums.TPTradeRisk.Lots && chat.TpRisk.RiskLotsTP3 == 0) || ((chat.TpRisk.TradeRiskType == Enums.TPTradeRisk.Percentage) && (chat.TpRisk.RiskPercentageTP3 == 0)))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds a multi-line summary in three parts: target prices, lot and stop-loss lines, and
        /// expected win amounts. The availability checks decide which legs appear.
        /// </summary>
        public override string ToString()
        {
            var symbolWallet = SymbolsManager.GetSymbolWallet();
            var TPs = "";
            var TPsWin = "";
            var SLs = "";
            var quantity = 0;
            // In last-TP mode at most one leg is shown: the highest-numbered leg whose price and
            // lots are both nonzero. The availability checks are not consulted here, and no line
            // break is put before the entry.
            if (SettingsManager.Options.AlwaysTakeLastTP)
            {
                if (TP3 != 0 && LotsTP3 != 0)
                {
                    quantity++;
                    TPsWin += $"{Bot.Resources.UIResources.lblARRAYTP}{TP3WinValue}{symbolWallet}";

                    TPs += $"{Bot.Resources.UIResources.lblARRAYTP}{TP3}";
                }
                else if (TP2 != 0 && LotsTP2 != 0)
                {
                    quantity++;
                    TPs += $"{Bot.Resources.UIResources.lblARRAYTP}{TP2}";
                    TPsWin += $"{Bot.Resources.UIResources.lblARRAYTP}{TP2WinValue}{symbolWallet}";

                }
                else if (TP1 != 0 && LotsTP1 != 0)
                {
                    quantity++;
                    TPs += $"{Bot.Resources.UIResources.lblARRAYTP}{TP1}";
                    TPsWin += $"{Bot.Resources.UIResources.lblARRAYTP}{TP1WinValue}{symbolWallet}";

                }
            }
            else
            {
                // Otherwise each available leg gets its own line. The quantity variable counts how
                // many legs were listed.
                if (SettingsManager.Options.SendTP1 && TP1IsAvailable())
                {
                    quantity++;
                    TPs += $"{Environment.NewLine}{Bot.Resources.UIResources.lblARRAYTP}{TP1}";
                    TPsWin += $"{Environment.NewLine}{Bot.Resources.UIResources.lblARRAYTP}{TP1WinValue}{symbolWallet}";
                }
                if (TP2IsAvailable())
                {
                    quantity++;
                    TPs += $"{Environment.NewLine}{Bot.Resources.UIResources.lblARRAYTP}{TP2}";
                    TPsWin += $"{Environment.NewLine}{Bot.Resources.UIResources.lblARRAYTP}{TP2WinValue}{symbolWallet}";

                }
                if (TP3IsAvailable())
                {
                    quantity++;
                    TPs += $"{Environment.NewLine}{Bot.Resources.UIResources.lblARRAYTP}{TP3}";
                    TPsWin += $"{Environment.NewLine}{Bot.Resources.UIResources.lblARRAYTP}{TP3WinValue}{symbolWallet}";

                }
            }

            string Operations = string.Empty;
            // A per-leg breakdown is shown only for a non-risky trade whose risk mode splits
            // across legs. The qualifying modes are EachTP, a Dynamic channel under EachChannel,
            // and Lots or Percentage when dividing by TP count is on and last-TP mode is off.
            if (!IsRiskyTrade && (SettingsManager.Options.TradeRisk == MainTradeRisk.EachTP || (SettingsManager.Options.TradeRisk == MainTradeRisk.Lots && SettingsManager.Options.DivideLotByTpCount && !SettingsManager.Options.AlwaysTakeLastTP) || (SettingsManager.Options.TradeRisk == MainTradeRisk.EachChannel && ChannelTradeRisk() == Enums.ChannelTradeRisk.Dynamic) || (SettingsManager.Options.TradeRisk == MainTradeRisk.Percentage && SettingsManager.Options.DividePercentageByTpCount && !SettingsManager.Options.AlwaysTakeLastTP)))
            {

                // A leg is listed only when it has nonzero lots and passes its availability check.
                // The stop-loss block below applies the same test, so its lines line up with
                // these.
                if (LotsTP1 != 0 && TP1IsAvailable())
                {
                    Operations += $"{UIResources.lblTakingOf}{LotsTP1}{Environment.NewLine}";
                }
                if (LotsTP2 != 0 && TP2IsAvailable())
                {
                    Operations += $"{UIResources.lblTakingOf}{LotsTP2}{Environment.NewLine}";
                }
                if (LotsTP3 != 0 && TP3IsAvailable())
                {
                    Operations += $"{UIResources.lblTakingOf}{LotsTP3}{Environment.NewLine}";
                }

                SLs += $"{UIResources.lblIfSlHit}{Environment.NewLine}";
                if (LotsTP1 != 0 && TP1IsAvailable())
                {
                    SLs += $"{UIResources.lblAmmount}{StopLossValueTP1}{symbolWallet}{Environment.NewLine}";
                }
                if (LotsTP2 != 0 && TP2IsAvailable())
                {
                    SLs += $"{UIResources.lblAmmount}{StopLossValueTP2}{symbolWallet}{Environment.NewLine}";
                }
                if (LotsTP3 != 0 && TP3IsAvailable())
                {
                    SLs += $"{UIResources.lblAmmount}{StopLossValueTP3}{symbolWallet}{Environment.NewLine}";
                }
            }
            else
            {
                // Without a split, a single line shows LotsTP1 and the TP1 stop-loss amount,
                // followed by the count of listed targets. For example, with two targets listed
                // the amount line ends in " 2".
                Operations = $"{UIResources.lblTakingOf}{LotsTP1}{Environment.NewLine}";
                SLs += $"{UIResources.lblIfSlHit}{Environment.NewLine}";
                SLs += $"{UIResources.lblAmmount}{StopLossValueTP1}{symbolWallet} {quantity}{Environment.NewLine}";
            }

            // SlPips is divided by 10 when MoneyManager.ShouldAjustPips(Symbol) is true, so 250 is
            // shown as 25. Otherwise it is divided by 1 and shown unchanged.
            return $@"{UIResources.lblIProceedTheseInformations} {Environment.NewLine}
{ActionType} {Symbol}{Environment.NewLine}
{UIResources.lblSymbolValue} {SymbolValue} {StopLoss} {SlPips / (MoneyManager.ShouldAjustPips(Symbol) ? new decimal(10) : 1)} {Environment.NewLine}
{TPs}{Environment.NewLine}
{Operations}{Environment.NewLine}
{SLs}{Environment.NewLine}
{UIResources.lblIfTpWin}{TPsWin}{Environment.NewLine}";
        }
    }
}
