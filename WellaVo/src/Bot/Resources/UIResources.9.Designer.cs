namespace Bot.Resources {
    public partial class UIResources {

        public static string lblAutoSubmitTrueISendTheTradeToMT4 {
            get {
                return ResourceManager.GetString("lblAutoSubmitTrueISendTheTradeToMT4", eo);
            }
        }
        
        public static string lblBalance {
            get {
                return ResourceManager.GetString("lblBalance", eo);
            }
        }
        
        public static string lblBefore {
            get {
                return ResourceManager.GetString("lblBefore", eo);
            }
        }
        
        public static string lblbGhostSlCreatedAt {
            get {
                return ResourceManager.GetString("lblbGhostSlCreatedAt", eo);
            }
        }
        
        public static string lblBlockTrades {
            get {
                return ResourceManager.GetString("lblBlockTrades", eo);
            }
        }
        
        public static string lblBotCommandList {
            get {
                return ResourceManager.GetString("lblBotCommandList", eo);
            }
        }
        
        public static string lblBottyNotLinkForTheMomentPleaseConnectYourTelegramAccountAndSetup {
            get {
                return ResourceManager.GetString("lblBottyNotLinkForTheMomentPleaseConnectYourTelegramAccountAndSetup", eo);
            }
        }
        
        public static string lblBottyWillRebootToChangeTheLanguage {
            get {
                return ResourceManager.GetString("lblBottyWillRebootToChangeTheLanguage", eo);
            }
        }
        
        public static string lblBringTheSmartSLCloseEvery {
            get {
                return ResourceManager.GetString("lblBringTheSmartSLCloseEvery", eo);
            }
        }
        
        public static string lblBringTheStopLossCloseEvery {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseEvery", eo);
            }
        }
        
        public static string lblBringTheStopLossCloseWhenAMultipleTpIsWin {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseWhenAMultipleTpIsWin", eo);
            }
        }
        
        public static string lblBringTheStopLossCloseWhenAUniqueTpIsWin {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseWhenAUniqueTpIsWin", eo);
            }
        }
        
        public static string lblBringTheStopLossCloseWhenTheAdminOfTheTelegramChannelNotifyFor {
            get {
                return ResourceManager.GetString("lblBringTheStopLossCloseWhenTheAdminOfTheTelegramChannelNotifyFor", eo);
            }
        }
        
        public static string lblBroker {
            get {
                return ResourceManager.GetString("lblBroker", eo);
            }
        }
        
        public static string lblBrokerSpreadApplied {
            get {
                return ResourceManager.GetString("lblBrokerSpreadApplied", eo);
            }
        }
    }
}
