// Stands in for the Telegram Bot API server, as Telegram.Bot reaches it at the settings' TelegramBotApiUrl
// (POST <url>/bot<token>/<method>, JSON body): a small ASP.NET Core server on 127.0.0.1 that answers getMe with
// the bot of the token's id and stores each sendMessage, answering with the Message it made. Any well-formed token
// is a bot; a malformed one is refused as Unauthorized, and chat 0 is a chat not found.
// Start: dotnet run --project stubs/TelegramBotApi -- --urls http://127.0.0.1:8081
// or, from a test, TelegramBotApi.Program.Start("http://127.0.0.1:0"); the sent messages are in Program.Messages
// and at GET /messages.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace TelegramBotApi;

public static class Program
{
    /// <summary>A message a bot sent, as stored here.</summary>
    public record SentMessage(long BotId, long ChatId, long MessageId, long Date, string Text);

    /// <summary>The messages sent through this server, oldest first.</summary>
    public static ConcurrentQueue<SentMessage> Messages { get; } = new();

    private static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };
    private static long lastMessageId;

    public static void Main(string[] args)
    {
        string url = new ConfigurationBuilder().AddCommandLine(args).Build()["urls"] ?? "http://127.0.0.1:8081";
        Start(url).WaitForShutdown();
    }

    /// <summary>Starts the server on the given address (port 0 picks a free one) and returns it running.</summary>
    public static WebApplication Start(string url)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        WebApplication app = builder.Build();
        app.MapGet("/messages", () => Results.Json(Messages.ToArray(), Json));
        app.Map("/bot{token}/{method}", Handle);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    private static async Task<IResult> Handle(string token, string method, HttpRequest request)
    {
        // A token is "<bot id>:<35 letters, digits, '_' or '-'>", as BotFather gives it.
        Match match = Regex.Match(token, @"^(\d+):[\w-]{35}$");
        if (!match.Success)
            return Error(401, "Unauthorized");
        long botId = long.Parse(match.Groups[1].Value);
        var me = new { Id = botId, IsBot = true, FirstName = "Bot " + botId, Username = "bot" + botId + "_bot" };

        string body = await new StreamReader(request.Body).ReadToEndAsync();
        JsonElement args = body.Length > 0 ? JsonDocument.Parse(body).RootElement : default;
        string Arg(string name) => args.ValueKind == JsonValueKind.Object && args.TryGetProperty(name, out JsonElement value) ? value.ToString() : null;

        switch (method.ToLowerInvariant())
        {
            case "getme":
                return Ok(me);
            case "sendmessage":
                string text = Arg("text");
                if (string.IsNullOrEmpty(text))
                    return Error(400, "Bad Request: message text is empty");
                if (!long.TryParse(Arg("chat_id"), out long chatId) || chatId == 0)
                    return Error(400, "Bad Request: chat not found");
                var sent = new SentMessage(botId, chatId, Interlocked.Increment(ref lastMessageId), DateTimeOffset.UtcNow.ToUnixTimeSeconds(), text);
                Messages.Enqueue(sent);
                // Chat ids below -10^12 are supergroups or channels, other negative ones basic groups.
                string type = chatId > 0 ? "private" : chatId < -1000000000000 ? "supergroup" : "group";
                return Ok(new { sent.MessageId, From = me, sent.Date, Chat = new { Id = chatId, Type = type }, Text = text });
            default:
                return Error(404, "Not Found");
        }
    }

    private static IResult Ok(object result) => Results.Json(new { Ok = true, Result = result }, Json);

    private static IResult Error(int code, string description) =>
        Results.Json(new { Ok = false, ErrorCode = code, Description = description }, Json, statusCode: code);
}
