namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblDivideLotByTpCount {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblDividePercentageByTpCount {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblDoNothing {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblDoNotInsertComments {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblDuplicateTrade {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblDuplicateTradeIsEnabled {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblEconomicCalendarBlocked {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblEditedMessage {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblEditTPSLOpenSettings {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblEmail {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblEnd {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblEntryPriceNotFoundTheSettingsSmartPendingOrderWillBeIgnored {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblEquity {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblError {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
        
        public static string lblErrorBotFatherNeedToBeAdded {
            get {
                return ResourceManager.GetString(null, eo);
            }
        }
    }
}
