using OpenAPI.Net.Helpers;

namespace ModelLibrary;

/// <summary>
/// Money and volume values of the cTrader API are sent in hundredths; these turn them into whole units.
/// </summary>
public static class MonetaryExtensions
{
    public static double FromMonetary(this double value) => MonetaryConverter.FromMonetary(value);

    public static double FromMonetary(this long value) => MonetaryConverter.FromMonetary(value);
}
