/*
 * Holds one order's data as returned by IMetaTraderClient.GetOrder, with every property settable.
 */
using System;

namespace WellaVo.Model.MetaTrader
{
    public interface IMetatraderOrder
    {
        double ClosePrice { get; set; }
        double StopLoss { get; set; }
        string Comment { get; set; }
        DateTime Expiration { get; set; }
        /// <summary>
        /// Stores the close time as an integer next to the DateTime CloseTime.
        /// </summary>
        int MtCloseTime { get; set; }
        double Profit { get; set; }
        double TakeProfit { get; set; }
        double OpenPrice { get; set; }
        long Ticket { get; set; }
        DateTime CloseTime { get; set; }
        bool ErrorFromMtApi { get; set; }
    }
}
