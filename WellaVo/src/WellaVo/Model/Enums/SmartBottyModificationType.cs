namespace WellaVo.Model.Enums
{
    /// <summary>
    /// Kinds of user keyword lists (keys of Options.CustomModificatorTypeDictionary); the edit
    /// window lists them in this order.
    /// </summary>
    public enum SmartBottyModificationType
    {
        Secure,
        SetBreakeven,
        CloseHalf,
        Close,
        CloseAll,
        SetStopLoss,
        SetTakeProfit,
        WordFilter,
        SkipTrade,
        // Types the settings can open the edit window with that have no keyword list of their own:
        // the window then opens with nothing selected.
        LotSize,
        TrailingStop,
        Entry
    }
}
