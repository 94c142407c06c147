/*
 * Turns the trade-risk settings into a risk type, looks up symbol values through MetaTrader, and
 * reacts to MetaTrader connection and license events by updating the view model's bound status
 * properties. All risk and notification decisions read SettingsManager.Options at call time, so a
 * settings change takes effect on the next call. A Disconnected event starts a delayed reconnect
 * attempt. A later Connected event clears the user-disconnect flag, resets the reconnect state and
 * releases _reconnectPause.
 */
using Bot.Resources;
using WellaVo.Managers;
using WellaVo.Model;
using WellaVo.Model.Enums;
using WellaVo.Settings;
using WellaVo.Telegram;
using WellaVo.Utils;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MetatraderApi;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using OpenAPI.Net;
using QRCoder;
using RestClientIxtario;
using RestClientBotty;
using RestClientBotty.Enums;
using Result = WellaVo.Model.Result;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using TelegramWrapper.Model;
using Action = System.Action;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using File = System.IO.File;
using Formatting = Newtonsoft.Json.Formatting;
using Hyperlink = System.Windows.Documents.Hyperlink;
using MessageBox = System.Windows.MessageBox;
using Task = System.Threading.Tasks.Task;
using TaskStatus = System.Threading.Tasks.TaskStatus;
using TelegramChat = WellaVo.Model.TelegramChat;

namespace WellaVo.ViewModel;

public partial class MainWindowViewModel : INotifyPropertyChanged
{

    /// <summary>
    /// The global TradeRisk setting decides first: Lots and EachPair both give Lot. EachChannel
    /// uses the chat's RiskChannel, and there EachTP uses the chat's TpRisk. For example,
    /// EachChannel with a chat set to EachTP and TpRisk Lots gives Lot.
    /// </summary>
    private RiskType GetRiskType(TelegramChat chat)
    {
        switch (SettingsManager.Options.TradeRisk)
        {
            case MainTradeRisk.Percentage:
                return RiskType.Percentage;
            case MainTradeRisk.Lots:
            case MainTradeRisk.EachPair:
                return RiskType.Lot;
            case MainTradeRisk.EachChannel:
                var channelRisk = chat.RiskChannel;
                switch (channelRisk)
                {
                    case ChannelTradeRisk.Percentage:
                        return RiskType.Percentage;
                    case ChannelTradeRisk.Lots:
                        return RiskType.Lot;
                    case ChannelTradeRisk.EachTP:
                        return chat.TpRisk.TradeRiskType == TPTradeRisk.Lots ? RiskType.Lot : RiskType.Percentage;
                }

                // A channel risk value that no inner case matches falls back to Percentage.
                return RiskType.Percentage;
            case MainTradeRisk.EachTP:
                if (SettingsManager.Options.TradeRiskTP == TPTradeRisk.Lots)
                    return RiskType.Lot;
                
                return RiskType.Percentage;
        }

        // A TradeRisk value not covered by the switch also gives Percentage.
        return RiskType.Percentage;
    }

    private Task<decimal> GetSymbolValue(string symbol, ActionType actionType, bool ignoreDisabledPair = false)
    {
        // The lookup is synchronous and its result is wrapped in a completed task, so awaiting it
        // never yields. The ActionType is converted to the MetaTrader action type, and the result
        // is cast to decimal.
        return Task.FromResult((decimal)MetatraderApi.MetaTraderManager.GetSymbolValue(symbol, WellaVo.Managers.MetaTraderManager.ActionTypeToACTION_TYPE(actionType), ignoreDisabledPair));
    }

    private async Task JobPartialClosure(long tradeId, ForexItem item, bool isBuy = false, String comment = null,
        bool forceClose = true)
    {
        // Forwards every argument unchanged to PartialyCloseOrder.
        await PartialyCloseOrder(tradeId, item, isBuy, comment, forceClose);
    }

    private void ProcessTPLine()
    {
        // Copies the TP2 and TP3 flags from the manual trade settings into the bound properties.
        UseTP2 = SettingsManager.Options.ManualTradeModel.UseTP2;
        UseTP3 = SettingsManager.Options.ManualTradeModel.UseTP3;
    }

    /// <summary>
    /// Always call this from UI or Main Thread
    /// </summary>
    /// <param name="status"></param>
    private void OnMetaConnectionChange(MetatraderConnectionState status)
    {
        switch (status)
        {
            case MetatraderConnectionState.Connected:
                ConnectionStatus = UIResources.lblConnected;
                // The MetaTrader task is created before the user-disconnect flag is cleared. Once
                // the flag is clear, a later disconnect triggers the automatic reconnect again.
                CreateMt4Task();
                MetatraderApi.MetaTraderManager.DisconnectedbyUser = false;
                WellaVo.Managers.MetaTraderManager.ResetReconnectState();
                // Signals anything waiting on _reconnectPause. This step is skipped when the field
                // is null.
                _reconnectPause?.Set();
                break;
            case MetatraderConnectionState.MetaTraderReconnecting:
            case MetatraderConnectionState.Connecting:
            {
                Logger.Log(UIResources.lblReconnectingMetaTrader);
                break;
            }
            case MetatraderConnectionState.Disconnected:
                ConnectionStatus = UIResources.lblDisconnected;
                Title = Const.PRODUCT_NAME;

                // The delay runs on a separate thread so the UI thread, which handles this method,
                // is not blocked while it sleeps.
                new Thread(() =>
                {
                    Thread.Sleep(Const.DISCONNECTED_TIMSLEEP);
                    // Reconnects unless the user disconnected on purpose.
                    if (!MetatraderApi.MetaTraderManager.DisconnectedbyUser)
                        WellaVo.Managers.MetaTraderManager.ConnectMetatraderIfReady();
                }) { Priority = ThreadPriority.Highest }.Start();
                break;
        }
    }

    private void OnLicenseInfo(bool success)
    {
        // Both license properties are set inside one call on the main thread, so the text and the
        // colour change together.
        ThreadManager.InvokeOnMainThread(() =>
        {
            LicenseStatus = success ? UIResources.lblRegistered : UIResources.lblLicenseInvalid;
            LicenseStateColor = success ? System.Windows.Media.Brushes.LightGreen : System.Windows.Media.Brushes.Red;
        });
    }

    private void SendSmartNotification(string symbol, ActionType actionType, string entry, string stopLoss,
        string takeProfit)
    {
        if (!SettingsManager.Options.UseSmartNotification)
            return;

        // Entry, stop loss and take profit are joined with spaces into the text for the message.
        // The other message arguments are passed as null.
        var message = GetSmartNotificationMessage($"{entry} {stopLoss} {takeProfit}", actionType, null, symbol, null);
        // Wait blocks the caller until the message to BotChatId has been sent.
        Sendmessagetousers(message, BotChatId, 0).Wait();
    }

    private void RefreshTPLines()
    {
        // A refresh only re-reads the TP2 and TP3 flags from settings.
        ProcessTPLine();
    }

}
