/*
 * Builds a multi-line plain-text order from the manual trade selections and stores it in
 * MessageTosend.
 */
using Bot.Resources;
using MetatraderApi;
using Newtonsoft.Json;
using WellaVo.Model;
using WellaVo.Settings;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Application = System.Windows.Application;

namespace WellaVo.ViewModel
{
    public partial class MainWindowViewModel : INotifyPropertyChanged
    {
        #region "Public Properties"

        #region "Manual Trade"

        #endregion

        #endregion

        #region "Private functions"

        private void GenerateMessageTosend()
        {
            var message = "";
            // When the at-price action type is chosen, AtPrice is reported as the OpenPrice;
            // otherwise the current SymbolValue is used.
            var symbolValue = IsAtPriceActionType ? AtPrice : SymbolValue;
            var order = (
                $@"Symbol: {SymbolSelected}{Environment.NewLine}OpenPrice: {symbolValue}{Environment.NewLine}Action: {ActionTypeSelected}{Environment.NewLine}SL: {StopLoss}{Environment.NewLine}TP: {TP1}");
            // Each optional take-profit adds one more "TP:" line, always in the order TP1, TP2,
            // TP3. For example, with UseTP2 true and UseTP3 false the message has six lines.
            if (UseTP2)
                order += $"{Environment.NewLine}TP: {TP2}";
            if (UseTP3)
                order += $"{Environment.NewLine}TP: {TP3}";

            message = order;

            MessageTosend = message;
        }

        #endregion
    }
}
