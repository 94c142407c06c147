namespace WellaVo.Model;

public class ConversationItem(string message, bool botMessage)
{
    public bool BotMessage { get; set; } = botMessage;

    /// <summary>
    /// Declared nullable, so readers must handle null even though the constructor takes a string.
    /// </summary>
    public string? Message { get; set; } = message;

    /// <summary>
    /// When the item was made, as local date and time text.
    /// </summary>
    public string Now { get; set; } = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
}
