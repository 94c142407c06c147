// Stands in for the program's REST backend: the JSON shapes of its routes, as the program's RestClientBotty entities send and
// read them (Newtonsoft, PascalCase names, enums as numbers, defaults left out).
namespace BackendServer;

public enum ActionType { Sell, Buy, SellLimit, BuyLimit, BuyStop, SellStop }
public enum NotFoundAction { None, CreateTpOpen, CreateSlOpen, CreateTpSlOpen }
public enum RiskType { Percentage, Lot, RiskMoney }

/// <summary>Every reply: Result by name (the client reads names or numbers), an error text and the data.</summary>
public record Envelope(string Result, string ErrorMessage, object Data = null);

public class MessageModel
{
    public string Message { get; set; }
    public NotFoundAction NotFoundAction { get; set; }
    public bool UseSmartPendingOrders { get; set; }
    public bool IsSyntheticBroker { get; set; }
    public string ChannelName { get; set; }
    public bool AlwaysTakeLastTP { get; set; }
    public bool ReplaceTP3ByLastTP { get; set; }
}

public class ForexItemModel
{
    public ActionType ExecutionType { get; set; }
    public string Symbol { get; set; }
    public string SymbolBase { get; set; }
    public string SymbolQuote { get; set; }
    public decimal SymbolValue { get; set; }
    public decimal StopLoss { get; set; }
    public decimal TP1 { get; set; }
    public decimal TP2 { get; set; }
    public decimal TP3 { get; set; }
    public bool IsTP1Open { get; set; }
    public bool IsTP2Open { get; set; }
    public bool IsTP3Open { get; set; }
    public bool IsSLOpen { get; set; }
    public bool TPNotFound { get; set; }
    public bool SLNotFound { get; set; }
    public decimal PriceRangeRightValue { get; set; }
    public string ErrorMessage { get; set; } = "";
}

public class ForexItemLotModel : ForexItemModel
{
    public double ContractSize { get; set; }
    public decimal Pips { get; set; }
    public double RiskPercentageDouble { get; set; }
    public int AccountAmount { get; set; }
    public string AccountCurrency { get; set; }
    public decimal QuoteHomeCurrencyValue { get; set; }
    public decimal MicroLotResult { get; set; }
    public decimal MicroLotValueUSDResult { get; set; }
    public double MinLot { get; set; }
    public double TickSize { get; set; }
    public double TickValue { get; set; }
    public double LotStep { get; set; }
    public double LotMax { get; set; }
    public double CloseSubOpen { get; set; }
    public RiskType RisqueType { get; set; }
    public bool IsFutureCalculationMode { get; set; }
    public bool EnforceMinimumLotSize { get; set; }
}

/// <summary>The licence body; /pair_value_v2 carries its two currencies in Email and TransactionID.</summary>
public class LicenseModel
{
    public string License { get; set; }
    public string AppID { get; set; }
    public string Email { get; set; }
    public string TransactionID { get; set; }
}

public class RatingPremium
{
    public long ChannelID { get; set; }
    public double RatingAverage { get; set; }
}

public class SupportMessageModel
{
    public string MailFrom { get; set; }
    public string Username { get; set; }
    public string Message { get; set; }
    public byte[] Bytes { get; set; }
    public string AttachmentName { get; set; }
}

public class BrokerAliasLicenseData
{
    public bool IsMT4 { get; set; }
    public string BrokerName { get; set; }
}

public class BrokerListData
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsMT4 { get; set; }
    public List<BrokerSymbolData> Symbols { get; set; } = new();
}

public class BrokerSymbolData
{
    public int Id { get; set; }
    public string Symbol { get; set; }
    public string Alias { get; set; }
}

/// <summary>data/brokers.json: the broker download links and the symbol aliases of known brokers.</summary>
public class BrokerFile
{
    public string Mt4Url { get; set; }
    public string Mt5Url { get; set; }
    public List<BrokerListData> Brokers { get; set; } = new();
}

/// <summary>data/consts.json: the keyword lists by ConstType name and their version.</summary>
public class ConstsFile
{
    public string Version { get; set; }
    public Dictionary<string, List<string>> Lists { get; set; } = new();
}

/// <summary>data/symbols.json: words that name a symbol, each mapped to [symbol, base, quote]; Synthetic only for synthetic brokers.</summary>
public class SymbolsFile
{
    public Dictionary<string, string[]> Aliases { get; set; } = new();
    public Dictionary<string, string[]> Synthetic { get; set; } = new();
}
