/*
 * Trade order kinds: market sell and buy, plus limit and stop pending orders.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace RestClientBotty
{
    public enum ActionType
    {
        Sell,
        Buy,
        SellLimit,
        BuyLimit,
        BuyStop,
        SellStop
    }
}
