namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblTheLotOfThisPairIsEqualsToZero {
            get {
                return ResourceManager.GetString("lblTheLotOfThisPairIsEqualsToZero", eo);
            }
        }
        
        public static string lblTheRiskIsNoSetForThisChannel {
            get {
                return ResourceManager.GetString("lblTheRiskIsNoSetForThisChannel", eo);
            }
        }
        
        public static string lblThisActionIsNotAvailablePleaseSignTerm {
            get {
                return ResourceManager.GetString("lblThisActionIsNotAvailablePleaseSignTerm", eo);
            }
        }
        
        public static string lblThisActionIsNotAvailablePleaseSignTermOneClickingMode {
            get {
                return ResourceManager.GetString("lblThisActionIsNotAvailablePleaseSignTermOneClickingMode", eo);
            }
        }
        
        public static string lblThisLicenseIsNotRecognizedByTheSystem {
            get {
                return ResourceManager.GetString("lblThisLicenseIsNotRecognizedByTheSystem", eo);
            }
        }
        
        public static string lblThisPairIsDisabled {
            get {
                return ResourceManager.GetString("lblThisPairIsDisabled", eo);
            }
        }
        
        public static string lblthisTraderAllowedThisTrader {
            get {
                return ResourceManager.GetString("lblthisTraderAllowedThisTrader", eo);
            }
        }
        
        public static string lblTimeIsSetIntUTC {
            get {
                return ResourceManager.GetString("lblTimeIsSetIntUTC", eo);
            }
        }
        
        public static string lblTipsBroker {
            get {
                return ResourceManager.GetString("lblTipsBroker", eo);
            }
        }
        
        public static string lblTipsChannelTransfert {
            get {
                return ResourceManager.GetString("lblTipsChannelTransfert", eo);
            }
        }
        
        public static string lblTipsIntro {
            get {
                return ResourceManager.GetString("lblTipsIntro", eo);
            }
        }
        
        public static string lblTipsLangue {
            get {
                return ResourceManager.GetString("lblTipsLangue", eo);
            }
        }
        
        public static string lblTipsStrategy {
            get {
                return ResourceManager.GetString("lblTipsStrategy", eo);
            }
        }
        
        public static string lblTipsTelegramLogin {
            get {
                return ResourceManager.GetString("lblTipsTelegramLogin", eo);
            }
        }
        
        public static string lblTooManyPipsForTheSlMonneyManagementIsNotPossibleIncreateYourPortfolioAndYourRisPercentage {
            get {
                return ResourceManager.GetString("lblTooManyPipsForTheSlMonneyManagementIsNotPossibleIncreateYourPortfolioAndYourRisPercentag" +
                        "e", eo);
            }
        }
    }
}
