namespace Bot.Resources {
    public partial class UIResources {

        public static string lblMetaTraderIsNotconnectedPleaseConnectTheBottyToMT4 {
            get {
                return ResourceManager.GetString("lblMetaTraderIsNotconnectedPleaseConnectTheBottyToMT4", eo);
            }
        }
        
        public static string lblMetatraderProcessMessage {
            get {
                return ResourceManager.GetString("lblMetatraderProcessMessage", eo);
            }
        }
        
        public static string lblMetatraderWizardTips {
            get {
                return ResourceManager.GetString("lblMetatraderWizardTips", eo);
            }
        }
        
        public static string lblMinLot {
            get {
                return ResourceManager.GetString("lblMinLot", eo);
            }
        }
        
        public static string lblMinSizeOnStopLoss {
            get {
                return ResourceManager.GetString("lblMinSizeOnStopLoss", eo);
            }
        }
        
        public static string lblMinSLApplied {
            get {
                return ResourceManager.GetString("lblMinSLApplied", eo);
            }
        }
        
        public static string lblminutesAfterAnEconomicAnnouncement {
            get {
                return ResourceManager.GetString("lblminutesAfterAnEconomicAnnouncement", eo);
            }
        }
        
        public static string lblminutesAfterMarketOpening {
            get {
                return ResourceManager.GetString("lblminutesAfterMarketOpening", eo);
            }
        }
        
        public static string lblminutesBeforeAnEconomicAnnouncement {
            get {
                return ResourceManager.GetString("lblminutesBeforeAnEconomicAnnouncement", eo);
            }
        }
        
        public static string lblminutesBeforeMarketClosing {
            get {
                return ResourceManager.GetString("lblminutesBeforeMarketClosing", eo);
            }
        }
        
        public static string lblMinuts {
            get {
                return ResourceManager.GetString("lblMinuts", eo);
            }
        }
        
        public static string lblMoneyManagement {
            get {
                return ResourceManager.GetString("lblMoneyManagement", eo);
            }
        }
        
        public static string lblMoreInfo {
            get {
                return ResourceManager.GetString("lblMoreInfo", eo);
            }
        }
        
        public static string lblMovesTheSlToEntryPointAt {
            get {
                return ResourceManager.GetString("lblMovesTheSlToEntryPointAt", eo);
            }
        }
        
        public static string lblMt4Port {
            get {
                return ResourceManager.GetString("lblMt4Port", eo);
            }
        }
    }
}
