namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblLowImpact {
            get {
                return ResourceManager.GetString("lblLowImpact", eo);
            }
        }
        
        public static string lblMartingaleStrategy {
            get {
                return ResourceManager.GetString("lblMartingaleStrategy", eo);
            }
        }
        
        public static string lblMaximumMartingaleEntries {
            get {
                return ResourceManager.GetString("lblMaximumMartingaleEntries", eo);
            }
        }
        
        public static string lblMaxSizeOnStopLoss {
            get {
                return ResourceManager.GetString("lblMaxSizeOnStopLoss", eo);
            }
        }
        
        public static string lblMaxSLApplied {
            get {
                return ResourceManager.GetString("lblMaxSLApplied", eo);
            }
        }
        
        public static string lblMaxTradeCount {
            get {
                return ResourceManager.GetString("lblMaxTradeCount", eo);
            }
        }
        
        public static string lblMaxTradeCountReached {
            get {
                return ResourceManager.GetString("lblMaxTradeCountReached", eo);
            }
        }
        
        public static string lblMediumImpact {
            get {
                return ResourceManager.GetString("lblMediumImpact", eo);
            }
        }
        
        public static string lblMessage {
            get {
                return ResourceManager.GetString("lblMessage", eo);
            }
        }
        
        public static string lblMessageIsEmpty {
            get {
                string @string = ResourceManager.GetString("lblMessageIsEmpty", eo);
                return @string;
            }
        }
        
        public static string lblMessageSentToBotty {
            get {
                string @string = ResourceManager.GetString("lblMessageSentToBotty", eo);
                return @string;
            }
        }
        
        public static string lblMessageUpdateMetatrader {
            get {
                return ResourceManager.GetString("lblMessageUpdateMetatrader", eo);
            }
        }

        
        public static string lblMetatrader {
            get {
                return ResourceManager.GetString("lblMetatrader", eo);
            }
        }
        
        public static string lblMetaTraderError {
            get {
                return ResourceManager.GetString("lblMetaTraderError", eo);
            }
        }

        
        public static string lblMetatraderIsAlreadyInstalledOnThisComputer {
            get {
                return ResourceManager.GetString("lblMetatraderIsAlreadyInstalledOnThisComputer", eo);
            }
        }

    }
}
