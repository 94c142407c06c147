namespace WellaVo.Model;

public class ConversationItem(string message, bool botMessage)
{
    public bool BotMessage { get; set; } = botMessage;

    /// <summary>
    /// Declared nullable, so readers must handle null even though the constructor takes a string.
    /// </summary>
    public string? Message { get; set; } = message;
}
