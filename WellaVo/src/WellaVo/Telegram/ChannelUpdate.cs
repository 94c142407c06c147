/*
 * Pairs a chat with an integer LocalPts value, both freely settable.
 */
using TelegramWrapper.Model;

namespace WellaVo.Telegram;

public class ChannelUpdate
{
    public IChat Chat { get; set; }
    public int LocalPts { get; set; }
}
