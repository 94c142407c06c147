namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblSetRiskOnEachChannels {
            get {
                return ResourceManager.GetString("lblSetRiskOnEachChannels", eo);
            }
        }

        public static string lblShowOnlyChannels {
            get {
                return ResourceManager.GetString("lblShowOnlyChannels", eo);
            }
        }

        public static string lblSkipThisMessageThisIsNotATrade {
            get {
                return ResourceManager.GetString("lblSkipThisMessageThisIsNotATrade", eo);
            }
        }

        public static string lblSkipValidation {
            get {
                return ResourceManager.GetString("lblSkipValidation", eo);
            }
        }

        public static string lbLSlippage {
            get {
                return ResourceManager.GetString("lbLSlippage", eo);
            }
        }

        public static string lblSlippageHelp {
            get {
                return ResourceManager.GetString("lblSlippageHelp", eo);
            }
        }

        public static string lblSlMoved {
            get {
                return ResourceManager.GetString("lblSlMoved", eo);
            }
        }

        public static string lblSlMovedAt {
            get {
                return ResourceManager.GetString("lblSlMovedAt", eo);
            }
        }

        public static string lblSLOpenPips {
            get {
                return ResourceManager.GetString("lblSLOpenPips", eo);
            }
        }

        public static string lblSLOrTradeNotFound {
            get {
                return ResourceManager.GetString("lblSLOrTradeNotFound", eo);
            }
        }

        public static string lblSmartBotty {
            get {
                return ResourceManager.GetString("lblSmartBotty", eo);
            }
        }

        public static string lblSmartBottyNewAction {
            get {
                return ResourceManager.GetString("lblSmartBottyNewAction", eo);
            }
        }

        public static string lblSmartBreakeven {
            get {
                return ResourceManager.GetString("lblSmartBreakeven", eo);
            }
        }

        public static string lblSmartBreakevenError {
            get {
                return ResourceManager.GetString("lblSmartBreakevenError", eo);
            }
        }

        public static string lblSmartClose {
            get {
                return ResourceManager.GetString("lblSmartClose", eo);
            }
        }
    }
}
