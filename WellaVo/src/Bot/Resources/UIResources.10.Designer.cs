namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblBrokerSymbols {
            get {
                return ResourceManager.GetString("lblBrokerSymbols", eo);
            }
        }
        
        public static string lblCacheClearedRebootBotty {
            get {
                return ResourceManager.GetString("lblCacheClearedRebootBotty", eo);
            }
        }
        
        public static string lblCancel {
            get {
                return ResourceManager.GetString("lblCancel", eo);
            }
        }
        
        public static string lblChannelName {
            get {
                return ResourceManager.GetString("lblChannelName", eo);
            }
        }
        
        public static string lblChatNotFound {
            get {
                return ResourceManager.GetString("lblChatNotFound", eo);
            }
        }
        
        public static string lblCheckToSendTheTp {
            get {
                return ResourceManager.GetString("lblCheckToSendTheTp", eo);
            }
        }
        
        public static string lblCloseMetatraderWithBotty {
            get {
                return ResourceManager.GetString("lblCloseMetatraderWithBotty", eo);
            }
        }
        
        public static string lblCloseTheTradeWhenTheAdminOfTheTelegramChannelNotifyFor {
            get {
                return ResourceManager.GetString("lblCloseTheTradeWhenTheAdminOfTheTelegramChannelNotifyFor", eo);
            }
        }
        
        public static string lblCode {
            get {
                return ResourceManager.GetString("lblCode", eo);
            }
        }
        
        public static string lblCommoditiesLots {
            get {
                return ResourceManager.GetString("lblCommoditiesLots", eo);
            }
        }
        
        public static string lblComputerNotOnTime {
            get {
                return ResourceManager.GetString("lblComputerNotOnTime", eo);
            }
        }
        
        public static string lblConnected {
            get {
                return ResourceManager.GetString("lblConnected", eo);
            }
        }
        
        public static string lblConnectionFailed {
            get {
                return ResourceManager.GetString("lblConnectionFailed", eo);
            }
        }
        
        public static string lblConnectionFailedVerifyBrokerIsConnected {
            get {
                return ResourceManager.GetString("lblConnectionFailedVerifyBrokerIsConnected", eo);
            }
        }
        
        public static string lblConnectionStatus {
            get {
                return ResourceManager.GetString("lblConnectionStatus", eo);
            }
        }
    }
}
