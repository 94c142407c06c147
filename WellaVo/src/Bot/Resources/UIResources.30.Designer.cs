namespace Bot.Resources {
    
    public partial class UIResources {
        
        public static string loadStarting {
            get {
                return ResourceManager.GetString("loadStarting", eo);
            }
        }
        
        public static string loadStartingMetatrader {
            get {
                return ResourceManager.GetString("loadStartingMetatrader", eo);
            }
        }
        
        public static string mnuProcessing {
            get {
                return ResourceManager.GetString("mnuProcessing", eo);
            }
        }
        
        public static string msgAllFieldMustBeFill {
            get {
                return ResourceManager.GetString("msgAllFieldMustBeFill", eo);
            }
        }
        
        public static string msgAreYouExperiencingIssuesWithTheConnectionTryLegacy {
            get {
                return ResourceManager.GetString("msgAreYouExperiencingIssuesWithTheConnectionTryLegacy", eo);
            }
        }
        
        public static string msgAreYouSureYouWantToExitBotty {
            get {
                return ResourceManager.GetString("msgAreYouSureYouWantToExitBotty", eo);
            }
        }
        
        public static string MsgBottyWillClearRunningTrade {
            get {
                return ResourceManager.GetString("MsgBottyWillClearRunningTrade", eo);
            }
        }
        
        public static string msgChangesWillOnlyBeAppliedAfterAnApplicationRestart {
            get {
                return ResourceManager.GetString("msgChangesWillOnlyBeAppliedAfterAnApplicationRestart", eo);
            }
        }
        
        public static string msgCommonError {
            get {
                return ResourceManager.GetString("msgCommonError", eo);
            }
        }
        
        public static string msgCustomSchedulesAreIncorect {
            get {
                return ResourceManager.GetString("msgCustomSchedulesAreIncorect", eo);
            }
        }
        
        public static string msgDuplicateTradeMessage {
            get {
                return ResourceManager.GetString("msgDuplicateTradeMessage", eo);
            }
        }
        
        public static string msgFillingDisabled {
            get {
                return ResourceManager.GetString("msgFillingDisabled", eo);
            }
        }
        
        public static string msgHelpSmartClose {
            get {
                return ResourceManager.GetString("msgHelpSmartClose", eo);
            }
        }
        
        public static string msgHelpSmartPips {
            get {
                return ResourceManager.GetString("msgHelpSmartPips", eo);
            }
        }
        
        public static string msgHelpSmartSecure {
            get {
                return ResourceManager.GetString("msgHelpSmartSecure", eo);
            }
        }
    }
}
