using System.Collections.Generic;
using System;
using OpenAPI.Net;

namespace MetatraderApi.Model;

public class SymbolModel
{
    public bool ForceGetValue { get; set; } = false;

    public DateTime LastAskUpdate { get; private set; }

    public DateTime LastBidUpdate { get; private set; }

    /// <summary>
    /// Setting Ask or Bid records a local-time update stamp.
    /// </summary>
    public double Ask
    {
        get => ask;
        set
        {
            ask = value;
            LastAskUpdate = DateTime.Now;
        }
    }

    public ProtoOAAsset BaseAsset { get; init; }

    /// <summary>
    /// Raw integer prices, as sent by the API and not yet scaled.
    /// </summary>
    public long BidRelative { get; set; }

    public long AskRelative { get; set; }

    public double Bid
    {
        get => bid;
        set
        {
            bid = value;
            LastBidUpdate = DateTime.Now;
        }
    }

    public List<SymbolModel> ConversionSymbols { get; } = new();

    public ProtoOASymbol Data { get; init; }

    /// <summary>
    /// Reading Id or SymbolName throws if LightSymbol was never initialised and no value was given.
    /// </summary>
    public long Id { get => id ?? LightSymbol.SymbolId; init => id = value; }

    /// <summary>
    /// The full symbol data under the name the symbol builder uses; the same object as Data.
    /// </summary>
    public ProtoOASymbol Symbol { get => Data; init => Data = value; }

    public int Digits { get; init; }

    /// <summary>
    /// True when the symbol is enabled for trading.
    /// </summary>
    public bool Backed { get; init; }

    /// <summary>
    /// Lot size in hundredths of units, as sent by the API.
    /// </summary>
    public long ContractSize { get; init; }

    public ProtoOALightSymbol LightSymbol { get; init; }

    public ProtoOAAsset QuoteAsset { get; init; }

    public string SymbolName { get => symbolName ?? LightSymbol.SymbolName; init => symbolName = value; }

    public double TickValue { get; set; }

    private double ask;

    private double bid;

    private long? id;

    private string? symbolName;
}
