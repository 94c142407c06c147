/*
 * Labels for trade management instructions such as closing, securing, partial closes and stop loss
 * or take profit changes.
 */
namespace RestClientBotty
{
    public enum ConstType
    {
        Securise,
        Close,
        NotClose,
        PairAditionnal,
        ModifySL,
        CloseHalf,
        ModifyTP,
        RiskyTrade,
        ImageChannels,
        TicketID,
        CloseTP1,
        CloseTP2,
        CloseTP3
    }
}
