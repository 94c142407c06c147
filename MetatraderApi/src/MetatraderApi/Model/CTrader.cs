/*
 * Holds one cTrader account's identifiers and settings together with its session state: trader
 * record, symbols, open positions, orders, deals, assets and disposable subscription handles.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Google.Protobuf.Collections;
using OpenAPI.Net;

namespace MetatraderApi.Model
{
    public class CTraderAccount
    {
        public long AccountID { get; set; }
        public long LoginID { get; set; }
        public string AccountServer { get; set; }
        public bool IsLive { get; set; }
        public int Leverage { get; set; }
    }

    public class CTraderClientModel
    {
        public ProtoOATrader Trader { get; set; }
        public CTraderAccount Account { get; set; }

        /// <summary>
        /// The lists start empty, not null, until replaced through their setters, while Assets and
        /// the other reference properties start null.
        /// </summary>
        public List<SymbolModel> Symbols { get; set; } = new List<SymbolModel>();
        public List<ProtoOAPosition> Running { get; set; } = new List<ProtoOAPosition>();

        public List<ProtoOAOrder> Orders { get; set; } = new List<ProtoOAOrder>();

        public ProtoOAAsset AccountDepositAsset { get; set; }
        /// <summary>
        /// Deals are stored as position records, the same type as Running.
        /// </summary>
        public List<ProtoOAPosition> Deals { get; set; } = new List<ProtoOAPosition>();
        public IDisposable SpotSubscriptions { get; set; }
        public IDisposable Disconnection { get; set; }
        public IDisposable OnTradeUpdate { get; set; }
        public ProtoOAAsset[] Assets { get; set; }
    }
}
