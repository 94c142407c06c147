/*
 * Part of the main window view model that syncs its state with the connected MetaTrader account.
 * UpdateCurrentAccountNumberAndBalance reads the wallet symbol, balance, account number and server
 * under a shared lock. From these it sets the account currency, reloads symbol aliases once for
 * matching servers, and refills the symbol list. It then picks a broker alias table, saves the
 * settings, refreshes the window title and clears the running trades. The smaller handlers reset
 * lists, pick default selections, export history to CSV and toggle the status display.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using WellaVo;
using WellaVo.ViewModel;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Managers;
using RestClientBotty;
using WellaVo.Settings;
using WellaVo.ViewModel.ItemViewModel;
using WellaVo.Helper;
using TelegramWrapper.Model;
using MahApps.Metro.Controls;
using System.Windows.Controls;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using System.Net.NetworkInformation;
using MetatraderApi;
using TelegramWrapper;
using WellaVo.Utils;
using System.Collections.Generic;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Index symbol aliases of the connected account's broker; null when it has none.
        /// </summary>
        private Dictionary<string, string> _brokerIndicesAlias;

        private void UpdateCurrentAccountNumberAndBalance()
        {
            // Any other code that takes the same lock cannot run while the whole account refresh
            // runs, including the blocking account-number and server reads below.
            lock (MetatraderApi.MetaTraderManager.LockMt4LocalConnecting)
            {
                if (!MetatraderApi.MetaTraderManager.IsConnected)
                    return;

                var walletSymbol = MetatraderApi.MetaTraderManager.GetWalletSymbol();
                // With no wallet symbol the method stops before touching currency, aliases or
                // settings, so those keep their previous values.
                if (string.IsNullOrEmpty(walletSymbol))
                    return;
                // Runs without waiting and outside the lock's ordering, so the balance may be
                // stored after this method returns. The cast truncates, so 1234.99 becomes 1234. A
                // user override of the balance skips the read entirely.
                _ = Task.Run(() => { if (!SettingsManager.Options.OverrideBalance) { var balance = MetatraderApi.MetaTraderManager.GetAccountBalance(); SettingsManager.Options.AccountAmount = (int)balance; } });
                // Matching is exact and lowercase only. A symbol such as "USD" or "jpy" hits no
                // case and leaves AccountCurrency unchanged.
                switch (walletSymbol)
                {
                    case "btc":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.BTC;
                        break;
                    case "bnb":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.BNB;
                        break;
                    case "usd":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.USD;
                        break;
                    case "eur":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.EUR;
                        break;
                    case "aud":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.AUD;
                        break;
                    case "gbp":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.GBP;
                        break;
                    case "cad":
                        SettingsManager.Options.AccountCurrency = AccountCurrency.CAD;
                        break;
                }

                // Execute is awaited synchronously through .Result, so this thread blocks, still
                // holding the lock, until MetaTrader answers.
                string accountNumber = WellaVo.Managers.MetaTraderManager.Execute(MetatraderApi.MetaTraderManager.GetAccountNumber, true).Result.Result;
                // A null server becomes an empty string, so the ToLower and Contains calls below
                // cannot hit a null reference.
                string accountBroker = WellaVo.Managers.MetaTraderManager.Execute(MetatraderApi.MetaTraderManager.GetAccountServer, true).Result.Result ?? string.Empty;
                if (accountBroker.ToLower().Contains("icmarkets"))
                {
                    // The flag makes the forced alias reload happen once, until something resets
                    // ReloadAliasRaiseGroup.
                    if (!SettingsManager.Options.ReloadAliasRaiseGroup)
                    {
                        WellaVo.Managers.MetaTraderManager.UpdateAliasSymbols(true);
                        SettingsManager.Options.ReloadAliasRaiseGroup = true;
                    }
                }
                LoadSymbolsToComboBox();
                // An empty server name clears the aliases and returns early. BrokerName is then
                // not saved, and the title and running trades are not refreshed.
                if (string.IsNullOrEmpty(accountBroker))
                {
                    _brokerIndicesAlias = null;
                    return;
                }
                // Checks run in order and the first substring hit wins. Unlike the check above,
                // these are case-sensitive, so "fbs" does not match "FBS".
                if (accountBroker.Contains("FusionMarkets"))
                {
                    // If the key is missing, TryGetValue sets the out field to null, the same
                    // state as an unknown broker.
                    Const.BrokerIndicesAlias.TryGetValue(Broker.fusionmarkets, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("Axi"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.exness, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("Xtrade"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.pepperstone, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("FxFlat"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.purelymarkets, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("Monetran"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.vantage, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("MxTrader"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.tickmill, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("CMAMarkets"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.rbifx, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("WEBTRADER"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.octafx, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("MyFxTradeLtd"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.mofxprime, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("FBS"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.fbs, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("FxPro"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.fxpro, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("Exness"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.puprime, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("PUPrime"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.puprime, out _brokerIndicesAlias);
                }
                else if (accountBroker.Contains("XMGlobal"))
                {
                    Const.BrokerIndicesAlias.TryGetValue(Broker.xmglobal, out _brokerIndicesAlias);
                }
                else
                {
                    // Servers matching none of the names get no alias table.
                    _brokerIndicesAlias = null;
                }
                SettingsManager.Options.BrokerName = accountBroker;
                SettingsManager.SaveSettings();
                // The returned task is discarded, so a title update failure does not surface here.
                _ = SetWindowTitle();
                // Clearing RunningList is routed through ThreadManager rather than done on the
                // current thread.
                ThreadManager.InvokeOnMainThread(RefreshRunningTrades);
            }
        }
        private void RefreshRunningTrades()
        {
            RunningList.Clear();
        }
        private void RefreshMetatraderTrades()
        {
            // Clears the order mapping together with the symbol list, so neither is left holding
            // entries the other has dropped.
            this.mappingOrderDict.Clear();
            this.ListSymbols.Clear();
        }
        private void StartupChangedEventHandler()
        {
            // FirstOrDefault leaves SymbolSelected at its default when ListSymbols is empty.
            this.SymbolSelected = ListSymbols.FirstOrDefault();
            this.ActionTypeSelected = ActionTypeList.FirstOrDefault();
        }
        private void ExportHistoricAsCSVCmd()
        {
            // With an empty HistoricList, nothing is exported and no file is written.
            if (HistoricList.Count is 0)
                return;

            // Export reads HistoricalSourceCollection, not HistoricList, which the guard checks.
            // Each element must be a ForexItemViewModel, or Cast throws.
            MiscHelper.ExportHistoricToCSV(HistoricalSourceCollection.Cast<ForexItemViewModel>().Select(x => x.GetForexitem()));
        }
        private void ShowHideButtons()
        {
            // Flips ShowStatus: a false value becomes true, and any other value becomes false.
            this.ShowStatus = ShowStatus is false;
        }
    }
}
