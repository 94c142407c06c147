// Stands in for the program's REST backend (the routes in Utils/Const.cs, reached through RestClientIxtario.RestClient at the
// settings' Server_Url and Server_Url_v2): a small ASP.NET Core server on 127.0.0.1 that parses signals, sizes lots, serves
// keyword lists, calendar, updates (with their packages, zipped from data/update), pair values and broker data from the
// files in data/, and writes support messages to a folder. Its licence routes always refuse and premium answers unpaid.
// Every reply is 200 with the outcome in Result.
// Start: dotnet run --project stubs/BackendServer -- --urls http://127.0.0.1:5080 [--SupportFolder <dir>] [--DataFolder <dir>]
// or, from a test, BackendServer.Program.Start("http://127.0.0.1:0") and read the bound address from the app's Urls.
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace BackendServer;

public static class Program
{
    private static readonly JsonSerializerOptions FileOptions = new() { PropertyNameCaseInsensitive = true };

    public static void Main(string[] args)
    {
        if (!args.Any(a => a.StartsWith("--urls", StringComparison.Ordinal))) args = [.. args, "--urls", "http://127.0.0.1:5080"];
        Build(args).Run();
    }

    /// <summary>Starts the server on the given address (port 0 picks a free one) and returns it running.</summary>
    public static WebApplication Start(string url, string supportFolder = null, string dataFolder = null)
    {
        var args = new List<string> { "--urls", url };
        if (supportFolder != null) args.AddRange(["--SupportFolder", supportFolder]);
        if (dataFolder != null) args.AddRange(["--DataFolder", dataFolder]);
        WebApplication app = Build([.. args]);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            o.SerializerOptions.Converters.Add(new JsonStringEnumConverter());
        });
        WebApplication app = builder.Build();

        string dataFolder = app.Configuration["DataFolder"] ?? Path.Combine(AppContext.BaseDirectory, "data");
        string supportFolder = app.Configuration["SupportFolder"] ?? Path.Combine(AppContext.BaseDirectory, "support");
        Dictionary<string, decimal> pairs = Read<Dictionary<string, decimal>>(dataFolder, "pairs.json");
        Dictionary<string, decimal> usd = UsdValues(pairs);
        var parser = new SignalParser(usd.Keys.ToHashSet(), Read<SymbolsFile>(dataFolder, "symbols.json"));
        var consts = Read<ConstsFile>(dataFolder, "consts.json");
        var brokers = Read<BrokerFile>(dataFolder, "brokers.json");

        app.MapGet("/healthy", () => Ok(true));
        app.MapGet("/get_consts_version_v7", () => Ok(consts.Version));
        app.MapGet("/get_consts_count_v6", () => Ok(consts.Lists.Values.Sum(l => l?.Count ?? 0)));
        app.MapGet("/get_consts_v6", () => Ok(consts.Lists));
        app.MapGet("/get_updates", (HttpRequest r) => Ok(Updates(dataFolder, $"{r.Scheme}://{r.Host}")));
        app.MapGet("/updates/{version}.zip", (string version) => Updates(dataFolder, "").Any(u => (string)u["Version"] == version)
            ? Results.File(Package(Path.Combine(dataFolder, "update")), "application/zip") : Results.NotFound());
        app.MapGet("/get_broker_mt4_url", () => Ok(brokers.Mt4Url));
        app.MapGet("/get_broker_mt5_url", () => Ok(brokers.Mt5Url));
        app.MapPost("/get_broker_aliases_v2", (BrokerAliasLicenseData d) =>
            brokers.Brokers.FirstOrDefault(b => b.IsMT4 == d.IsMT4 && string.Equals(b.Name, d.BrokerName, StringComparison.OrdinalIgnoreCase))
                is { } broker ? Ok(broker) : Reply("NotFound", "Unknown broker: " + d.BrokerName));

        app.MapPost("/process_v2", (MessageModel m) =>
        {
            var (result, item) = parser.Parse(m);
            return Reply(result, item.ErrorMessage, item);
        });
        app.MapPost("/lots_v4", (ForexItemLotModel m) => Lots(m));
        app.MapPost("/pair_value_v2", (LicenseModel m) => PairValue(usd, m.Email, m.TransactionID));
        app.MapPost("/calendar_v2", () => Ok(Calendar(dataFolder)));

        // The licence server always refuses; the billing answers unpaid. The start and the registration read
        // /register_license_v2 (Ok, InvalidLicense, MachineDiff...); Settings reads /is_registered_v2, where a held
        // licence would be Registered, Premium or Trial and one not held is NotFound.
        app.MapPost("/is_registered_v2", () => Reply("NotFound", "This licence is not registered."));
        app.MapPost("/register_license_v2", () => Reply("InvalidLicense", "Invalid licence."));
        app.MapPost("/unregister_license", () => Reply("NotFound", "This licence is not registered."));
        app.MapPost("/force_unregister_license", () => Reply("NotFound", "This licence is not registered."));
        app.MapPost("/get_account_info", () => Reply("InvalidLicense", "Invalid licence."));
        app.MapPost("/premium_v3", () => Reply("No", "No premium subscription has been paid for this licence."));
        app.MapPost("/botty_rating_premium", (RatingPremium r) => r.ChannelID == 0 || r.RatingAverage < 1 || r.RatingAverage > 5
            ? Reply("Error", "A rating needs a channel and a value from 1 to 5.")
            : Reply("No", "Only a paid premium subscription can rate a channel."));
        app.MapPost("/get_text_from_image", () => Reply("Error", "Text recognition is not available on this server."));
        app.MapPost("/message_to_support", (SupportMessageModel m) => Support(supportFolder, m));
        return app;
    }

    private static IResult Reply(string result, string error, object data = null) => Results.Ok(new Envelope(result, error ?? "", data));

    private static IResult Ok(object data) => Reply("Success", "", data);

    private static T Read<T>(string folder, string file) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(folder, file)), FileOptions);

    /// <summary>
    /// Lots for the risk: the loss of one lot at the SL distance (ticks times tick value for futures, else distance times
    /// contract size, turned into the account currency by the account-to-quote rate), the money at risk (a percentage of the
    /// balance, or an amount), then rounded down to the lot step and held between the minimum and the maximum lot. A fixed-lot
    /// risk sends its lots (or none: the minimum lot is used) and gets the money they risk.
    /// </summary>
    private static IResult Lots(ForexItemLotModel m)
    {
        double distance = Math.Abs(m.CloseSubOpen);
        double rate = m.QuoteHomeCurrencyValue > 0 ? (double)m.QuoteHomeCurrencyValue : 1;
        double lossPerLot = m.IsFutureCalculationMode
            ? (m.TickSize > 0 ? distance / m.TickSize * m.TickValue : 0)
            : distance * m.ContractSize / rate;
        if (distance == 0) return Reply("Error", "The SL distance is zero.", m);
        if (lossPerLot <= 0) return Reply("Error", m.IsFutureCalculationMode ? "The tick size or tick value is missing." : "The contract size is missing.", m);

        double lots;
        if (m.RisqueType == RiskType.Lot)
        {
            lots = m.RiskPercentageDouble > 0 ? m.RiskPercentageDouble : m.MinLot > 0 ? m.MinLot : 1;
        }
        else
        {
            double money = m.RisqueType == RiskType.RiskMoney ? m.RiskPercentageDouble : m.AccountAmount * m.RiskPercentageDouble / 100;
            if (money <= 0) return Reply("Error", "The risk or the account balance is zero.", m);
            lots = money / lossPerLot;
            if (m.LotStep > 0) lots = Math.Floor(Math.Round(lots / m.LotStep, 6)) * m.LotStep;
            if (lots < m.MinLot || lots <= 0)
            {
                if (!m.EnforceMinimumLotSize || m.MinLot <= 0) return Reply("Error", $"The risk is too small for the minimum lot ({m.MinLot}).", m);
                lots = m.MinLot;
            }
        }
        if (m.LotMax > 0 && lots > m.LotMax) lots = m.LotMax;
        m.MicroLotResult = Math.Round((decimal)lots, 8);
        m.MicroLotValueUSDResult = Math.Round((decimal)(lots * lossPerLot), 2);
        return Ok(m);
    }

    /// <summary>Each currency's value in USD, from the quoted pairs (XXXUSD or USDXXX).</summary>
    private static Dictionary<string, decimal> UsdValues(Dictionary<string, decimal> pairs)
    {
        var usd = new Dictionary<string, decimal> { ["USD"] = 1 };
        foreach (var (pair, value) in pairs)
        {
            if (pair.EndsWith("USD")) usd[pair[..3]] = value;
            else if (pair.StartsWith("USD")) usd[pair[3..]] = 1 / value;
        }
        return usd;
    }

    /// <summary>The value of one unit of the first currency in the second one, crossed over USD.</summary>
    private static IResult PairValue(Dictionary<string, decimal> usd, string first, string second)
    {
        string a = first?.ToUpperInvariant() ?? "", b = second?.ToUpperInvariant() ?? "";
        if (!usd.TryGetValue(a, out decimal va) || !usd.TryGetValue(b, out decimal vb))
        {
            return Reply("NotFound", $"No value for {a}{b}.", 0m);
        }
        return Ok(Math.Round(va / vb, 6));
    }

    /// <summary>The update list; each release's LinkLDS (the link the program downloads) is its package on this server.</summary>
    private static JsonArray Updates(string folder, string baseUrl)
    {
        var updates = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "updates.json"))).AsArray();
        foreach (JsonObject u in updates.Cast<JsonObject>()) u["LinkLDS"] = $"{baseUrl}/updates/{u["Version"]}.zip";
        return updates;
    }

    /// <summary>A release's package: the folder zipped, as the program opens it (updater/desktop/Botty.Updater.exe).</summary>
    private static byte[] Package(string folder)
    {
        using var stream = new MemoryStream();
        ZipFile.CreateFromDirectory(folder, stream);
        return stream.ToArray();
    }

    /// <summary>The calendar file's events dated from today (UTC): "day" is days from today, "time" the hour.</summary>
    private static JsonArray Calendar(string folder)
    {
        var events = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "calendar.json"))).AsArray();
        foreach (JsonObject e in events.Cast<JsonObject>())
        {
            DateTime date = DateTime.UtcNow.Date.AddDays((int)e["day"]).Add(TimeSpan.Parse((string)e["time"]));
            e.Remove("day");
            e.Remove("time");
            e["date"] = DateTime.SpecifyKind(date, DateTimeKind.Utc);
            e["EconomicImpact"] = (string)e["impact"];
        }
        return events;
    }

    /// <summary>Writes the message, and its attachment if any, to a new folder under the support folder.</summary>
    private static IResult Support(string folder, SupportMessageModel m)
    {
        if (string.IsNullOrWhiteSpace(m.Message)) return Reply("Error", "The message is empty.");
        string dir = Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N")[..6]);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "message.txt"), $"From: {m.MailFrom}\nUsername: {m.Username}\n\n{m.Message}\n");
        if (m.Bytes != null) File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(m.AttachmentName ?? "") is { Length: > 0 } n ? n : "attachment"), m.Bytes);
        return Ok(null);
    }
}
