/*
 * Option sets for trade settings: smart entry units, the trigger for smart take profit, when to
 * stop trading, risk units and the target period.
 */
namespace WellaVo.Model.Enums
{
    public enum SmartEntryType
    {
        Pips,
        Percentage,
    }
    public enum SmartTPActivation
    {
        WhenTP1Hit,
        WhenTP2Hit,
    }
    public enum StopTradeAction
    {
        StopPositiveProfit,
        StopNegativeProfit,
        AlwaysStop
    }
    public enum TPTradeRisk
    {
        Percentage,
        Lots
    }
    public enum TargetDateType
    {
        Daily, Weekly, Monthly
    }
}
