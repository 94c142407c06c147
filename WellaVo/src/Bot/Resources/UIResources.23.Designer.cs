namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblSmartPendingOrders {
            get {
                return ResourceManager.GetString("lblSmartPendingOrders", eo);
            }
        }
        
        public static string lblSmartPendingOrdersEnabledTheTrade {
            get {
                return ResourceManager.GetString("lblSmartPendingOrdersEnabledTheTrade", eo);
            }
        }
        
        public static string lblSmartPips {
            get {
                return ResourceManager.GetString("lblSmartPips", eo);
            }
        }
        
        public static string lblSmartRiskyTrade {
            get {
                return ResourceManager.GetString("lblSmartRiskyTrade", eo);
            }
        }
        
        public static string lblSmartSecure {
            get {
                return ResourceManager.GetString("lblSmartSecure", eo);
            }
        }
        
        public static string lblSmartSecureIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartSecureIsDisabled", eo);
            }
        }
        
        public static string lblSmartShift {
            get {
                return ResourceManager.GetString("lblSmartShift", eo);
            }
        }
        
        public static string lblSmartShiftHelp {
            get {
                return ResourceManager.GetString("lblSmartShiftHelp", eo);
            }
        }
        
        public static string lblSmartShiftValue {
            get {
                return ResourceManager.GetString("lblSmartShiftValue", eo);
            }
        }
        
        public static string lblSmartSL {
            get {
                return ResourceManager.GetString("lblSmartSL", eo);
            }
        }
        
        public static string lblSmartTpMultiple {
            get {
                return ResourceManager.GetString("lblSmartTpMultiple", eo);
            }
        }
        
        public static string lblSmartTpUnique {
            get {
                return ResourceManager.GetString("lblSmartTpUnique", eo);
            }
        }
        
        public static string lblSmartTrailingStop {
            get {
                return ResourceManager.GetString("lblSmartTrailingStop", eo);
            }
        }
        
        public static string lblSmartTrailingStopValue {
            get {
                return ResourceManager.GetString("lblSmartTrailingStopValue", eo);
            }
        }
        
        public static string lblSpecialThanksForTheOpenSource {
            get {
                return ResourceManager.GetString("lblSpecialThanksForTheOpenSource", eo);
            }
        }
    }
}
