namespace Bot.Resources {
    public partial class UIResources {

        public static string lblPleaseSetupYoutSettingsAndYoutMonneyMAnagementBeforeICanTradeForYou {
            get {
                return ResourceManager.GetString("lblPleaseSetupYoutSettingsAndYoutMonneyMAnagementBeforeICanTradeF" +
                        "orYou", eo);
            }
        }
        
        public static string lblPort {
            get {
                return ResourceManager.GetString("lblPort", eo);
            }
        }
        
        public static string lblProfitCalculationMode {
            get {
                return ResourceManager.GetString("lblProfitCalculationMode", eo);
            }
        }
        
        public static string lblProtectFromDuplicate {
            get {
                return ResourceManager.GetString("lblProtectFromDuplicate", eo);
            }
        }
        
        public static string lblQuickStart {
            get {
                return ResourceManager.GetString("lblQuickStart", eo);
            }
        }

        public static string lblQuickTipsMetatraderWizard {
            get {
                return ResourceManager.GetString("lblQuickTipsMetatraderWizard", eo);
            }
        }
        
        public static string lblRateThisChannel {
            get {
                return ResourceManager.GetString("lblRateThisChannel", eo);
            }
        }
        
        public static string lblRating {
            get {
                return ResourceManager.GetString("lblRating", eo);
            }
        }
        
        public static string lblRatingCount {
            get {
                return ResourceManager.GetString("lblRatingCount", eo);
            }
        }
        
        public static string lblRatingSentWithSuccess {
            get {
                return ResourceManager.GetString("lblRatingSentWithSuccess", eo);
            }
        }
        
        public static string lblRefreshRates {
            get {
                return ResourceManager.GetString("lblRefreshRates", eo);
            }
        }
        
        public static string lblRegistered {
            get {
                return ResourceManager.GetString("lblRegistered", eo);
            }
        }
        
        public static string lblRegisterLicense {
            get {
                return ResourceManager.GetString("lblRegisterLicense", eo);
            }
        }
        
        public static string lblReplaceTP3ByLastTP {
            get {
                return ResourceManager.GetString("lblReplaceTP3ByLastTP", eo);
            }
        }

        public static string lblRequirementForUpdate {
            get {
                return ResourceManager.GetString("lblRequirementForUpdate", eo);
            }
        }
    }
}
