/*
 * Describes one followed Telegram chat and how trades taken from its messages are sized. That
 * covers the risk mode, lot and percentage, the authors, the TP risk model, the action when
 * something is not found, and pip distances for the SL and three TPs.
 */
using WellaVo.Model.Enums;
using RestClientBotty;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace WellaVo.Model
{
    public class TelegramChat
    {
        public TelegramChat(long chatId, string name, string pictureSource,
            ChannelTradeRisk tradeRisk, double riskLot, double riskPercentage,
            List<AuthorTelegramItem> authors, bool takeTradeByTraderName, ChannelsTpRiskModel tpRisk, NotFoundAction isNotFoundAction)
        {
            // Name, PictureSource, RiskLot and RiskPercentage are get-only, so they can only be
            // set here. Replacing them means building a new instance.
            ChatID = chatId;
            Name = name;
            PictureSource = pictureSource;
            RiskChannel = tradeRisk;
            RiskLot = riskLot;
            RiskPercentage = riskPercentage;
            // A null authors list becomes an empty list, so Authors is not null right after
            // construction.
            Authors = authors ?? new();
            TakeTradeByTraderName = takeTradeByTraderName;
            TpRisk = tpRisk;
            IsNotFoundAction = isNotFoundAction;

        }
        public long ChatID { get; set; }

        public string Name { get; }

        public string Alias { get; set; }

        /// <summary>
        /// DefaultValue is metadata only. The actual starting distances come from the initializers:
        /// SL 50, TP1 50, TP2 100, TP3 150.
        /// </summary>
        [DefaultValue(50)]
        public int SLPips { get; set; } = 50;

        [DefaultValue(50)]
        public int TP1Pips { get; set; } = 50;

        [DefaultValue(100)]
        public int TP2Pips { get; set; } = 100;

        [DefaultValue(150)]
        public int TP3Pips { get; set; } = 150;


        public string PictureSource { get; }

        public ChannelTradeRisk RiskChannel { get; set; }

        public double RiskLot { get; }


        public double RiskPercentage { get; }

        public List<AuthorTelegramItem> Authors { get; set; }

        public ChannelsTpRiskModel TpRisk { get; set; }

        public bool TakeTradeByTraderName { get; set; }

        public bool IsLargeChannel { get; set; } = false;

        public bool IsLargeChannelSet { get; set; } = false;

        public NotFoundAction IsNotFoundAction { get; set; }

        /// <summary>
        /// Alias, DefaultSymbol and FollowedDateUtc are not set by the constructor. They start as
        /// null, null and DateTime.MinValue until assigned.
        /// </summary>
        public string DefaultSymbol { get; set; }

        public DateTime FollowedDateUtc { get; set; }

    }
}
