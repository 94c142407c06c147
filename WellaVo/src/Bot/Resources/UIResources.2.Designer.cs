namespace Bot.Resources {
    public partial class UIResources {
        
        public static string butFinish {
            get {
                return ResourceManager.GetString("butFinish", eo);
            }
        }
        
        public static string butForwardChat {
            get {
                return ResourceManager.GetString("butForwardChat", eo);
            }
        }
        
        public static string butGenerate {
            get {
                return ResourceManager.GetString("butGenerate", eo);
            }
        }
        
        public static string butGenerateTelegramBot {
            get {
                return ResourceManager.GetString("butGenerateTelegramBot", eo);
            }
        }
        
        public static string butGetCheapVPS {
            get {
                return ResourceManager.GetString("butGetCheapVPS", eo);
            }
        }
        
        public static string butGetFreeVPS {
            get {
                return ResourceManager.GetString("butGetFreeVPS", eo);
            }
        }
        
        public static string butHelpAccountCurrency {
            get {
                return ResourceManager.GetString("butHelpAccountCurrency", eo);
            }
        }
        
        public static string butHelpAllowTradingByWeekDay {
            get {
                return ResourceManager.GetString("butHelpAllowTradingByWeekDay", eo);
            }
        }
        
        public static string butHelpAllowTradingFuture {
            get {
                return ResourceManager.GetString("butHelpAllowTradingFuture", eo);
            }
        }
        
        public static string butHelpAllowUniqueActionType {
            get {
                return ResourceManager.GetString("butHelpAllowUniqueActionType", eo);
            }
        }
        
        public static string butHelpBrokerPairAlias {
            get {
                return ResourceManager.GetString("butHelpBrokerPairAlias", eo);
            }
        }
        
        public static string butHelpConnectTelegram {
            get {
                return ResourceManager.GetString("butHelpConnectTelegram", eo);
            }
        }
        
        public static string butHelpDuplicateTrade {
            get {
                return ResourceManager.GetString("butHelpDuplicateTrade", eo);
            }
        }
        
        public static string butHelpGeneratebot {
            get {
                return ResourceManager.GetString("butHelpGeneratebot", eo);
            }
        }
        
        public static string butHelpMartingaleStrategy {
            get {
                return ResourceManager.GetString("butHelpMartingaleStrategy", eo);
            }
        }
    }
}
