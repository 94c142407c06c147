// Stands in for the cTrader Open API's protobuf messages (ProtoOA*, global namespace): the messages, fields and enum
// values the client uses. They travel as objects to the in-memory OpenClient, so no wire format is written.
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

public abstract class ProtoMessage<T> : IMessage<T> where T : ProtoMessage<T>, new()
{
    /// <summary>
    /// Generated Google.Protobuf messages return their schema descriptor here, but this stub
    /// returns null.
    /// </summary>
    MessageDescriptor IMessage.Descriptor => null;
    /// <summary>
    /// Generated messages parse, write and merge here, but in this stub all three throw, so any
    /// path that serializes a message fails.
    /// </summary>
    void IMessage.MergeFrom(CodedInputStream input) => throw new NotSupportedException("The stand-in passes messages as objects.");
    void IMessage.WriteTo(CodedOutputStream output) => throw new NotSupportedException("The stand-in passes messages as objects.");
    /// <summary>
    /// Generated messages compute their encoded size here, but this stub always reports 0.
    /// </summary>
    int IMessage.CalculateSize() => 0;
    void IMessage<T>.MergeFrom(T message) => throw new NotSupportedException("The stand-in passes messages as objects.");
    /// <summary>
    /// Generated Equals compares field values, so two messages built apart with the same fields are
    /// equal; here only the same instance counts as equal.
    /// </summary>
    public bool Equals(T other) => ReferenceEquals(this, other);
    /// <summary>
    /// Generated Clone deep-copies repeated fields and sub-messages, but MemberwiseClone is
    /// shallow, so a clone shares its RepeatedField lists and nested objects with the original.
    /// </summary>
    public T Clone() => (T)MemberwiseClone();
}

public enum ProtoOAPayloadType { ProtoOaAccountAuthReq = 2102 }
public enum ProtoOAExecutionType { OrderAccepted = 2, OrderFilled = 3, OrderReplaced = 4, OrderCancelled = 5, OrderExpired = 6, OrderRejected = 7, OrderCancelRejected = 8 }
public enum ProtoOAOrderType { Market = 1, Limit = 2, Stop = 3, StopLossTakeProfit = 4, MarketRange = 5, StopLimit = 6 }
public enum ProtoOATradeSide { Buy = 1, Sell = 2 }
public enum ProtoOAOrderStatus { OrderStatusAccepted = 1, OrderStatusFilled = 2 }
public enum ProtoOAPositionStatus { PositionStatusOpen = 1, PositionStatusClosed = 2, PositionStatusCreated = 3 }
public enum ProtoOAOrderTriggerMethod { Trade = 1 }
public enum ProtoOATimeInForce { GoodTillDate = 1, ImmediateOrCancel = 3 }

public class ProtoOAApplicationAuthReq : ProtoMessage<ProtoOAApplicationAuthReq> { public string ClientId { get; set; } = ""; public string ClientSecret { get; set; } = ""; }
public class ProtoOAApplicationAuthRes : ProtoMessage<ProtoOAApplicationAuthRes> { }
/// <summary>
/// PayloadType starts at 0 here, which is no value of the enum, while the public cTrader message
/// defaults it to ProtoOaAccountAuthReq.
/// </summary>
public class ProtoOAAccountAuthReq : ProtoMessage<ProtoOAAccountAuthReq> { public string AccessToken { get; set; } = ""; public long CtidTraderAccountId { get; set; } public ProtoOAPayloadType PayloadType { get; set; } }
public class ProtoOAAccountAuthRes : ProtoMessage<ProtoOAAccountAuthRes> { }
public class ProtoOAGetAccountListByAccessTokenReq : ProtoMessage<ProtoOAGetAccountListByAccessTokenReq> { public string AccessToken { get; set; } = ""; }
public class ProtoOAGetAccountListByAccessTokenRes : ProtoMessage<ProtoOAGetAccountListByAccessTokenRes> { public RepeatedField<ProtoOACtidTraderAccount> CtidTraderAccount { get; } = new(); }
public class ProtoOACtidTraderAccount { public ulong CtidTraderAccountId { get; set; } public bool IsLive { get; set; } public long TraderLogin { get; set; } }
public class ProtoOATraderReq : ProtoMessage<ProtoOATraderReq> { public long CtidTraderAccountId { get; set; } }
public class ProtoOATraderRes : ProtoMessage<ProtoOATraderRes> { public ProtoOATrader Trader { get; set; } }
public class ProtoOATrader
{
    private uint? _leverageInCents;
    public long Balance { get; set; }
    public string BrokerName { get; set; } = "";
    public long TraderLogin { get; set; }
    public long DepositAssetId { get; set; }
    public uint LeverageInCents { get => _leverageInCents ?? 0; set => _leverageInCents = value; }
    public bool HasLeverageInCents => _leverageInCents != null;
}
public class ProtoOAAssetListReq : ProtoMessage<ProtoOAAssetListReq> { public long CtidTraderAccountId { get; set; } }
public class ProtoOAAssetListRes : ProtoMessage<ProtoOAAssetListRes> { public RepeatedField<ProtoOAAsset> Asset { get; } = new(); }
public class ProtoOAAsset { public long AssetId { get; set; } public string Name { get; set; } = ""; }
public class ProtoOASymbolsListReq : ProtoMessage<ProtoOASymbolsListReq> { public long CtidTraderAccountId { get; set; } public bool IncludeArchivedSymbols { get; set; } }
public class ProtoOASymbolsListRes : ProtoMessage<ProtoOASymbolsListRes> { public RepeatedField<ProtoOALightSymbol> Symbol { get; } = new(); }
public class ProtoOALightSymbol { public long SymbolId { get; set; } public string SymbolName { get; set; } = ""; public bool Enabled { get; set; } public long BaseAssetId { get; set; } public long QuoteAssetId { get; set; } }
public class ProtoOASymbolByIdReq : ProtoMessage<ProtoOASymbolByIdReq> { public long CtidTraderAccountId { get; set; } public RepeatedField<long> SymbolId { get; } = new(); }
public class ProtoOASymbolByIdRes : ProtoMessage<ProtoOASymbolByIdRes> { public RepeatedField<ProtoOASymbol> Symbol { get; } = new(); }
public class ProtoOASymbol { public long SymbolId { get; set; } public int Digits { get; set; } public int PipPosition { get; set; } public long LotSize { get; set; } public long MaxVolume { get; set; } public long MinVolume { get; set; } }
public class ProtoOASubscribeSpotsReq : ProtoMessage<ProtoOASubscribeSpotsReq> { public long CtidTraderAccountId { get; set; } public RepeatedField<long> SymbolId { get; } = new(); }
public class ProtoOASubscribeSpotsRes : ProtoMessage<ProtoOASubscribeSpotsRes> { }
public class ProtoOAUnsubscribeSpotsReq : ProtoMessage<ProtoOAUnsubscribeSpotsReq> { public long CtidTraderAccountId { get; set; } public RepeatedField<long> SymbolId { get; } = new(); }
public class ProtoOASpotEvent : ProtoMessage<ProtoOASpotEvent>
{
    private ulong? _ask, _bid;
    public long SymbolId { get; set; }
    public ulong Ask { get => _ask ?? 0; set => _ask = value; }
    public bool HasAsk => _ask != null;
    public ulong Bid { get => _bid ?? 0; set => _bid = value; }
    public bool HasBid => _bid != null;
}
public class ProtoOAReconcileReq : ProtoMessage<ProtoOAReconcileReq> { public long CtidTraderAccountId { get; set; } }
public class ProtoOAReconcileRes : ProtoMessage<ProtoOAReconcileRes> { public RepeatedField<ProtoOAOrder> Order { get; } = new(); public RepeatedField<ProtoOAPosition> Position { get; } = new(); }
public class ProtoOADealListReq : ProtoMessage<ProtoOADealListReq> { public long CtidTraderAccountId { get; set; } }
public class ProtoOADealListRes : ProtoMessage<ProtoOADealListRes> { public RepeatedField<ProtoOADeal> Deal { get; } = new(); }
public class ProtoOANewOrderReq : ProtoMessage<ProtoOANewOrderReq>
{
    public long CtidTraderAccountId { get; set; }
    public long SymbolId { get; set; }
    public ProtoOAOrderType OrderType { get; set; }
    public ProtoOATradeSide TradeSide { get; set; }
    public long Volume { get; set; }
    public double LimitPrice { get; set; }
    public double StopPrice { get; set; }
    public ProtoOATimeInForce TimeInForce { get; set; }
    public long ExpirationTimestamp { get; set; }
    public double StopLoss { get; set; }
    public double TakeProfit { get; set; }
    public string Comment { get; set; } = "";
    public double BaseSlippagePrice { get; set; }
    public int SlippageInPoints { get; set; }
    public string Label { get; set; } = "";
    public long RelativeStopLoss { get; set; }
    public long RelativeTakeProfit { get; set; }
}
public class ProtoOAAmendOrderReq : ProtoMessage<ProtoOAAmendOrderReq> { public long CtidTraderAccountId { get; set; } public long OrderId { get; set; } public double LimitPrice { get; set; } public double StopPrice { get; set; } public long ExpirationTimestamp { get; set; } public double StopLoss { get; set; } public double TakeProfit { get; set; } }
public class ProtoOAAmendPositionSLTPReq : ProtoMessage<ProtoOAAmendPositionSLTPReq> { public long CtidTraderAccountId { get; set; } public long PositionId { get; set; } public double StopLoss { get; set; } public double TakeProfit { get; set; } public bool TrailingStopLoss { get; set; } public ProtoOAOrderTriggerMethod StopLossTriggerMethod { get; set; } }
public class ProtoOAClosePositionReq : ProtoMessage<ProtoOAClosePositionReq> { public long CtidTraderAccountId { get; set; } public long PositionId { get; set; } public long Volume { get; set; } }
public class ProtoOACancelOrderReq : ProtoMessage<ProtoOACancelOrderReq> { public long CtidTraderAccountId { get; set; } public long OrderId { get; set; } }
public class ProtoOARefreshTokenReq : ProtoMessage<ProtoOARefreshTokenReq> { public string RefreshToken { get; set; } = ""; }
public class ProtoOARefreshTokenRes : ProtoMessage<ProtoOARefreshTokenRes> { public string AccessToken { get; set; } = ""; public string TokenType { get; set; } = ""; public long ExpiresIn { get; set; } public string RefreshToken { get; set; } = ""; }
public class ProtoOAExecutionEvent : ProtoMessage<ProtoOAExecutionEvent> { public ProtoOAExecutionType ExecutionType { get; set; } public ProtoOAPosition Position { get; set; } public ProtoOAOrder Order { get; set; } public ProtoOADeal Deal { get; set; } public string ErrorCode { get; set; } = ""; }
public class ProtoOAOrderErrorEvent : ProtoMessage<ProtoOAOrderErrorEvent>
{
    private long? _orderId, _positionId;
    public string ErrorCode { get; set; } = "";
    public string Description { get; set; } = "";
    public long OrderId { get => _orderId ?? 0; set => _orderId = value; }
    public bool HasOrderId => _orderId != null;
    public long PositionId { get => _positionId ?? 0; set => _positionId = value; }
    public bool HasPositionId => _positionId != null;
}
public class ProtoOAErrorRes : ProtoMessage<ProtoOAErrorRes> { public string ErrorCode { get; set; } = ""; public string Description { get; set; } = ""; }
public class ProtoOAClientDisconnectEvent : ProtoMessage<ProtoOAClientDisconnectEvent> { }
public class ProtoOATradeData { public long SymbolId { get; set; } public long Volume { get; set; } public ProtoOATradeSide TradeSide { get; set; } public long OpenTimestamp { get; set; } public string Label { get; set; } = ""; public string Comment { get; set; } = ""; }
public class ProtoOAPosition
{
    private double? _price, _stopLoss, _takeProfit;
    private long? _swap, _commission;
    public long PositionId { get; set; }
    public ProtoOATradeData TradeData { get; set; }
    public ProtoOAPositionStatus PositionStatus { get; set; }
    public uint MoneyDigits { get; set; }
    public double Price { get => _price ?? 0; set => _price = value; }
    public bool HasPrice => _price != null;
    public double StopLoss { get => _stopLoss ?? 0; set => _stopLoss = value; }
    public bool HasStopLoss => _stopLoss != null;
    public double TakeProfit { get => _takeProfit ?? 0; set => _takeProfit = value; }
    public bool HasTakeProfit => _takeProfit != null;
    public long Swap { get => _swap ?? 0; set => _swap = value; }
    public bool HasSwap => _swap != null;
    public long Commission { get => _commission ?? 0; set => _commission = value; }
    public bool HasCommission => _commission != null;
}
public class ProtoOAOrder
{
    private double? _stopLoss, _takeProfit;
    private long? _expirationTimestamp;
    public long OrderId { get; set; }
    public ProtoOATradeData TradeData { get; set; }
    public ProtoOAOrderType OrderType { get; set; }
    public ProtoOAOrderStatus OrderStatus { get; set; }
    public long PositionId { get; set; }
    public bool ClosingOrder { get; set; }
    public double LimitPrice { get; set; }
    public double StopPrice { get; set; }
    public long RelativeStopLoss { get; set; }
    public long RelativeTakeProfit { get; set; }
    public long ExpirationTimestamp { get => _expirationTimestamp ?? 0; set => _expirationTimestamp = value; }
    public bool HasExpirationTimestamp => _expirationTimestamp != null;
    public double StopLoss { get => _stopLoss ?? 0; set => _stopLoss = value; }
    public bool HasStopLoss => _stopLoss != null;
    public double TakeProfit { get => _takeProfit ?? 0; set => _takeProfit = value; }
    public bool HasTakeProfit => _takeProfit != null;
}
public class ProtoOADeal { public long PositionId { get; set; } public long SymbolId { get; set; } public ProtoOATradeSide TradeSide { get; set; } public long CreateTimestamp { get; set; } public long UtcLastUpdateTimestamp { get; set; } public double ExecutionPrice { get; set; } public uint MoneyDigits { get; set; } public ProtoOAClosePositionDetail ClosePositionDetail { get; set; } }
public class ProtoOAClosePositionDetail { public long GrossProfit { get; set; } public long Swap { get; set; } public long Commission { get; set; } public long ClosedVolume { get; set; } }
