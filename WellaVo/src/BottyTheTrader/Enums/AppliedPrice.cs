/*
 * Selects which price of a bar a calculation reads: close, open, high or low.
 */
namespace BottyTheTrader.Enums
{
    public enum AppliedPrice
    {
        Close,
        Open,
        High,
        Low
    }
}
