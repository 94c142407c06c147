namespace WellaVo.Model.Enums
{
    /// <summary>
    /// How a channel's trades are sized. NoSet is 0: a channel without a choice uses the main
    /// setting.
    /// </summary>
    public enum ChannelTradeRisk
    {
        NoSet,
        Percentage,
        Lots,
        EachTP,
        Dynamic
    }
}
