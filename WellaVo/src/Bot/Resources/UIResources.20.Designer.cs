namespace Bot.Resources {
    public partial class UIResources {

        public static string lblResetToMinLots {
            get {
                return ResourceManager.GetString("lblResetToMinLots", eo);
            }
        }
        
        public static string lblRestartBottyToContinue {
            get {
                return ResourceManager.GetString("lblRestartBottyToContinue", eo);
            }
        }
        
        public static string lblReversePriceAction {
            get {
                return ResourceManager.GetString("lblReversePriceAction", eo);
            }
        }
        
        public static string lblRiskInLot {
            get {
                return ResourceManager.GetString("lblRiskInLot", eo);
            }
        }
        
        public static string lblRiskInPercentage {
            get {
                return ResourceManager.GetString("lblRiskInPercentage", eo);
            }
        }
        
        public static string lblRiskOnEachPair {
            get {
                return ResourceManager.GetString("lblRiskOnEachPair", eo);
            }
        }
        
        public static string lblRiskPerTradeInPercentage {
            get {
                return ResourceManager.GetString("lblRiskPerTradeInPercentage", eo);
            }
        }
        
        public static string lblSelectTheMetatraderWichBottyWillTradeWith {
            get {
                return ResourceManager.GetString("lblSelectTheMetatraderWichBottyWillTradeWith", eo);
            }
        }
        
        public static string lblSelectTheSourcesChats {
            get {
                return ResourceManager.GetString("lblSelectTheSourcesChats", eo);
            }
        }
        
        public static string lblSend {
            get {
                return ResourceManager.GetString("lblSend", eo);
            }
        }
        
        public static string lblSendHelpToGetAnalytics {
            get {
                return ResourceManager.GetString("lblSendHelpToGetAnalytics", eo);
            }
        }
        
        public static string lblSent {
            get {
                return ResourceManager.GetString("lblSent", eo);
            }
        }
        
        public static string lblServer {
            get {
                return ResourceManager.GetString("lblServer", eo);
            }
        }
        
        public static string lblServerUnderMaintenance {
            get {
                return ResourceManager.GetString("lblServerUnderMaintenance", eo);
            }
        }
        
        public static string lblSetRishOnEachTP {
            get {
                return ResourceManager.GetString("lblSetRishOnEachTP", eo);
            }
        }
    }
}
