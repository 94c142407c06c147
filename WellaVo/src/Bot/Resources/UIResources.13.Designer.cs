namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblGhostSLHitPartialClotureOf {
            get {
                return ResourceManager.GetString("lblGhostSLHitPartialClotureOf", eo);
            }
        }
        
        public static string lblHelpAdaptBrokerSpread {
            get {
                return ResourceManager.GetString("lblHelpAdaptBrokerSpread", eo);
            }
        }
        
        public static string lblHelpAndSupport {
            get {
                return ResourceManager.GetString("lblHelpAndSupport", eo);
            }
        }
        
        public static string lblHelpCommand {
            get {
                return ResourceManager.GetString("lblHelpCommand", eo);
            }
        }
        
        public static string lblHelpCustomSchedule {
            get {
                return ResourceManager.GetString("lblHelpCustomSchedule", eo);
            }
        }
        
        public static string lblHelpDivideLotByTpCount {
            get {
                return ResourceManager.GetString("lblHelpDivideLotByTpCount", eo);
            }
        }
        
        public static string lblHelpDividePercentageByTpCount {
            get {
                return ResourceManager.GetString("lblHelpDividePercentageByTpCount", eo);
            }
        }
        
        public static string lblHelpDoNotInsertComments {
            get {
                return ResourceManager.GetString("lblHelpDoNotInsertComments", eo);
            }
        }
        
        public static string lblHelpEconomicCalendar {
            get {
                return ResourceManager.GetString("lblHelpEconomicCalendar", eo);
            }
        }
        
        public static string lblHelpEnabledSLOpen {
            get {
                return ResourceManager.GetString("lblHelpEnabledSLOpen", eo);
            }
        }
        
        public static string lblHelpEnabledTpOpen {
            get {
                return ResourceManager.GetString("lblHelpEnabledTpOpen", eo);
            }
        }
        
        public static string lblHelpPendingOrdersExpiration {
            get {
                return ResourceManager.GetString("lblHelpPendingOrdersExpiration", eo);
            }
        }
        
        public static string lblHelpReversePriceAction {
            get {
                return ResourceManager.GetString("lblHelpReversePriceAction", eo);
            }
        }
        
        public static string lblHelpSmartBreakeven {
            get {
                return ResourceManager.GetString("lblHelpSmartBreakeven", eo);
            }
        }
        
        public static string lblHelpSmartRiskyTrade {
            get {
                return ResourceManager.GetString("lblHelpSmartRiskyTrade", eo);
            }
        }
    }
}
