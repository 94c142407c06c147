/*
 * Holds a chat's ID, display data, risk settings, author list and flags for trade handling; name,
 * picture and both risk amounts can be set only by the constructor.
 */
using WellaVo.Model.Enums;
using Newtonsoft.Json;
using RestClientIxtario;

namespace WellaVo.Model;

public class TelegramChat
{
    public TelegramChat(long chatId, string name, string pictureSource, ChannelTradeRisk tradeRisk, double riskLot,
        double riskPercentage, List<AuthorTelegramItem> authors, bool takeTradeByTraderName, ChannelsTpRiskModel tpRisk,
        NotFoundAction isNotFoundAction)
    {
        ChatID = chatId;
        Name = name;
        PictureSource = pictureSource;
        RiskChannel = tradeRisk;
        RiskLot = riskLot;
        RiskPercentage = riskPercentage;
        // A null author list becomes an empty list, so Authors is non-null right after
        // construction, though its setter still accepts null.
        Authors = authors == null ? new List<AuthorTelegramItem>() : authors;
        TpRisk = tpRisk;
        TakeTradeByTraderName = takeTradeByTraderName;
        IsNotFoundAction = isNotFoundAction;
    }

    public long ChatID { get; set; }

    public string Name { get; }

    /// <summary>
    /// The constructor does not set Alias, so it stays null until assigned.
    /// </summary>
    public string Alias { get; set; }

    public string PictureSource { get; }

    public ChannelTradeRisk RiskChannel { get; set; }

    public double RiskLot { get; }

    public double RiskPercentage { get; }

    public List<AuthorTelegramItem> Authors { get; set; }

    public ChannelsTpRiskModel TpRisk { get; set; }

    public bool TakeTradeByTraderName { get; set; }

    public bool IsLargeChannel { get; set; }

    public bool IsLargeChannelSet { get; set; }

    public NotFoundAction IsNotFoundAction { get; set; }
}
