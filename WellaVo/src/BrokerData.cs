/*
 * Plain data holders for brokers: each broker has a name, an MT4/MT5 flag and its symbol and alias
 * pairs, and a separate record pairs a broker name and platform with a license string.
 */
using System.Collections.Generic;

public class BrokerListData
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsMT4 { get; set; }
    public List<BrokerSymbolData> Symbols { get; set; } = new List<BrokerSymbolData>();
    /// <summary>
    /// Appends the platform to the name; for example, Name "X" with IsMT4 false gives "X (MT5)".
    /// </summary>
    public string DisplayName => $"{Name} ({(IsMT4 ? "MT4" : "MT5")})";
}
public class BrokerSymbolData
{
    public int Id { get; set; }
    public string Symbol { get; set; } = string.Empty;
    public string Alias { get; set; } = string.Empty;
}
public class BrokerAliasLicenseData
{
    public bool IsMT4 { get; set; }
    public string BrokerName { get; set; }
    public string License { get; set; }
}
