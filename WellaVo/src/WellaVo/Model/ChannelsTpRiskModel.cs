namespace WellaVo.Model;

public class ChannelsTpRiskModel
{
    public ChannelsTpRiskModel(Enums.TPTradeRisk tradeRiskType, double riskTp1, double riskTp2, double riskTp3)
    {
        TradeRiskType = tradeRiskType;
        RiskLotsTP1 = riskTp1;
        RiskLotsTP2 = riskTp2;

        // TP1 and TP2 lots take the arguments for any risk type, but TP3 lots only for Lots.
        if (tradeRiskType is Enums.TPTradeRisk.Lots)
            RiskLotsTP3 = riskTp3;

        // Percentages are set only for Percentage. Otherwise they stay at 0.01, as RiskLotsTP3
        // does under Percentage.
        if(tradeRiskType is Enums.TPTradeRisk.Percentage)
        {
            RiskPercentageTP1 = riskTp1;
            RiskPercentageTP2 = riskTp2;
            RiskPercentageTP3 = riskTp3;
        }
    }

    /// <summary>
    /// Leaves every lot and percentage at 0.01.
    /// </summary>
    public ChannelsTpRiskModel() { }

    public Enums.TPTradeRisk TradeRiskType { get; set; }
    public double RiskLotsTP1 { get; set; } = 0.01;
    public double RiskLotsTP2 { get; set; } = 0.01;
    public double RiskLotsTP3 { get; set; } = 0.01;

    public double RiskPercentageTP1 { get; set; } = 0.01;
    public double RiskPercentageTP2 { get; set; } = 0.01;
    public double RiskPercentageTP3 { get; set; } = 0.01;
}
