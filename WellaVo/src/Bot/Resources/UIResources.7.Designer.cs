namespace Bot.Resources
{
    public partial class UIResources
    {
        public static string gbBrokerAccountConnected
        {
            get
            {
                return ResourceManager.GetString("gbBrokerAccountConnected", eo);
            }
        }

        public static string gbBuy
        {
            get
            {
                return ResourceManager.GetString("gbBuy", eo);
            }
        }

        public static string gbChannelsRating
        {
            get
            {
                return ResourceManager.GetString("gbChannelsRating", eo);
            }
        }

        public static string gbChannelTransfert
        {
            get
            {
                return ResourceManager.GetString("gbChannelTransfert", eo);
            }
        }

        public static string gbConditionStopTrade
        {
            get
            {
                return ResourceManager.GetString("gbConditionStopTrade", eo);
            }
        }

        public static string gbCustomizedSchedule1
        {
            get
            {
                return ResourceManager.GetString("gbCustomizedSchedule1", eo);
            }
        }

        public static string gbCustomizedSchedule2
        {
            get
            {
                return ResourceManager.GetString("gbCustomizedSchedule2", eo);
            }
        }

        public static string gbEconomicCalendar
        {
            get
            {
                return ResourceManager.GetString("gbEconomicCalendar", eo);
            }
        }

        public static string gbEconomicCalendarAndSchedules
        {
            get
            {
                return ResourceManager.GetString("gbEconomicCalendarAndSchedules", eo);
            }
        }

        public static string gbEconomicCalendarStopped
        {
            get
            {
                return ResourceManager.GetString("gbEconomicCalendarStopped", eo);
            }
        }

        public static string gbGeneralTests
        {
            get
            {
                return ResourceManager.GetString("gbGeneralTests", eo);
            }
        }

        public static string gbHelpProtectFromDuplicate
        {
            get
            {
                return ResourceManager.GetString("gbHelpProtectFromDuplicate", eo);
            }
        }

        public static string gbLanguage
        {
            get
            {
                return ResourceManager.GetString("gbLanguage", eo);
            }
        }

        public static string gbManualTrade
        {
            get
            {
                return ResourceManager.GetString("gbManualTrade", eo);
            }
        }

        public static string gbMetatrader
        {
            get
            {
                return ResourceManager.GetString("gbMetatrader", eo);
            }
        }
    }
}
