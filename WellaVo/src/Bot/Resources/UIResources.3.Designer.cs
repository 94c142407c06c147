namespace Bot.Resources {
    public partial class UIResources {
        
        public static string butHelpSmartLaunch {
            get {
                return ResourceManager.GetString("butHelpSmartLaunch", eo);
            }
        }
        
        public static string butHelpSmartModificator {
            get {
                return ResourceManager.GetString("butHelpSmartModificator", eo);
            }
        }
        
        public static string butHelpSmartModifySL {
            get {
                return ResourceManager.GetString("butHelpSmartModifySL", eo);
            }
        }
        
        public static string butHelpSmartModifyTP {
            get {
                return ResourceManager.GetString("butHelpSmartModifyTP", eo);
            }
        }
        
        public static string butHelpSmartNotification {
            get {
                return ResourceManager.GetString("butHelpSmartNotification", eo);
            }
        }
        
        public static string butHelpSmartPendingOrders {
            get {
                return ResourceManager.GetString("butHelpSmartPendingOrders", eo);
            }
        }
        
        public static string butHelpSmartTrailingStop {
            get {
                return ResourceManager.GetString("butHelpSmartTrailingStop", eo);
            }
        }
        
        public static string butHelpStopTradingWithTarget {
            get {
                return ResourceManager.GetString("butHelpStopTradingWithTarget", eo);
            }
        }
        
        public static string butHelpTP {
            get {
                return ResourceManager.GetString("butHelpTP", eo);
            }
        }
        
        public static string butHelpTpOrSlNotFound {
            get {
                return ResourceManager.GetString("butHelpTpOrSlNotFound", eo);
            }
        }
        
        public static string butHelpTransfertChat {
            get {
                return ResourceManager.GetString("butHelpTransfertChat", eo);
            }
        }
        
        public static string butHelpUniqueBreakeven {
            get {
                return ResourceManager.GetString("butHelpUniqueBreakeven", eo);
            }
        }
        
        public static string butHelpUniqueTradePerPair {
            get {
                return ResourceManager.GetString("butHelpUniqueTradePerPair", eo);
            }
        }
        
        public static string butHistorical {
            get {
                return ResourceManager.GetString("butHistorical", eo);
            }
        }
        
        public static string butImportSettings {
            get {
                return ResourceManager.GetString("butImportSettings", eo);
            }
        }
    }
}
