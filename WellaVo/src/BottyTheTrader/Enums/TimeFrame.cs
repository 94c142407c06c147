/*
 * Chart time frames whose integer values follow declaration order, starting at zero.
 */
namespace BottyTheTrader.Enums
{
    public enum TimeFrame
    {
        M1,
        M5,
        M15,
        M30,
        H1,
        H4,
        D1,
        W1,
        MN
    }
}
