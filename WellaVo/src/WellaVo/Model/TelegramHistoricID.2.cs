/*
 * Immutable record pairing a message ID with its chat ID and timestamp; the constructor takes the
 * message ID first.
 */
namespace WellaVo.Model;

public class TelegramHistoricID
{
    public readonly long ChatID;
    public readonly DateTime Datetime;
    public readonly long MessageID;

    public TelegramHistoricID(long messageID, long chatID, DateTime datetime)
    {
        MessageID = messageID;
        ChatID = chatID;
        Datetime = datetime;
    }
}
