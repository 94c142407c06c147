/*
 * Holds one MetaTrader order's values in private fields exposed through public get/set properties,
 * filled by one of three constructors: a bool-only one for a failed API call, one copying from an
 * MtApi MtOrder, and one taking every value as a parameter. ErrorFromMtApi tells callers which
 * kind of answer they hold.
 */
using MtApi;
using System;

namespace WellaVo.Model.MetaTrader
{
    /// <summary>
    /// Basic class for metatrader order.
    /// </summary>
    public class MetatraderOrder : IMetatraderOrder
    {
        // Fields

        private double closePrice;

        private DateTime closeTime;

        private string comment;

        private bool errorFromMtApi;

        private DateTime expiration;

        private int mtCloseTime;

        private double openPrice;

        private double profit;

        private double stopLoss;

        private double takeProfit;

        private long ticket;

        // Constructors
        /// <summary>
        /// In case of an error from the MetaTrader API
        /// </summary>
        public MetatraderOrder(bool errorFromMtApi)
        {
            // Every other property keeps its type default: zero numbers and ticket,
            // DateTime.MinValue dates and a null Comment.
            this.ErrorFromMtApi = errorFromMtApi;
        }

        /// <summary>
        /// In case of a normal answer from the MetaTrader API
        /// </summary>
        /// <param name="mtOrder"></param>
        public MetatraderOrder(MtOrder mtOrder)
        {
            // With a null mtOrder nothing is assigned, so every property keeps its default and
            // ErrorFromMtApi stays false.
            if (mtOrder != null)
            {
                this.ClosePrice = mtOrder.ClosePrice;
                this.TakeProfit = mtOrder.TakeProfit;
                this.Comment = mtOrder.Comment;
                // Marks the copied values as a normal answer rather than an API error.
                this.ErrorFromMtApi = false;
                this.Ticket = mtOrder.Ticket;
                this.Expiration = mtOrder.Expiration;
                this.StopLoss = mtOrder.StopLoss;
                this.CloseTime = mtOrder.CloseTime;
                this.MtCloseTime = mtOrder.MtCloseTime;
                this.Profit = mtOrder.Profit;
                this.OpenPrice = mtOrder.OpenPrice;
            }
        }

        /// <summary>
        /// To fix serializing
        /// </summary>
        public MetatraderOrder(double closePrice, DateTime closeTime, string comment, DateTime expiration, int mtCloseTime, double profit, double takeProfit, long ticket, double sl, double openPrice)
        {
            // Arguments bind by position in this order: closePrice, closeTime, comment,
            // expiration, mtCloseTime, profit, takeProfit, ticket, sl, openPrice. This differs
            // from the property order, so positional callers must follow it, and sl goes to
            // StopLoss.
            this.ClosePrice = closePrice;
            this.CloseTime = closeTime;
            this.Comment = comment;
            this.Expiration = expiration;
            this.MtCloseTime = mtCloseTime;
            this.Profit = profit;
            this.TakeProfit = takeProfit;
            this.Ticket = ticket;
            this.StopLoss = sl;
            this.OpenPrice = openPrice;
            // Orders built from explicit values always count as normal answers.
            this.ErrorFromMtApi = false;
        }

        // Properties

        public double ClosePrice { get => closePrice; set => closePrice = value; }

        public DateTime CloseTime { get => closeTime; set => closeTime = value; }

        public string Comment { get => comment; set => comment = value; }

        /// <summary>
        /// Besides the public setter, only the bool constructor can make this true.
        /// </summary>
        public bool ErrorFromMtApi { get => errorFromMtApi; set => errorFromMtApi = value; }

        public DateTime Expiration { get => expiration; set => expiration = value; }

        public int MtCloseTime { get => mtCloseTime; set => mtCloseTime = value; }

        public double OpenPrice { get => openPrice; set => openPrice = value; }

        public double Profit { get => profit; set => profit = value; }

        public double StopLoss { get => stopLoss; set => stopLoss = value; }

        public double TakeProfit { get => takeProfit; set => takeProfit = value; }

        public long Ticket { get => ticket; set => ticket = value; }
    }
}
