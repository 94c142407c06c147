namespace Bot.Resources {
    public partial class UIResources {
        
        public static string EnumMonthly {
            get {
                return ResourceManager.GetString("EnumMonthly", eo);
            }
        }
        
        public static string EnumSaturday {
            get {
                return ResourceManager.GetString("EnumSaturday", eo);
            }
        }
        
        public static string EnumSunday {
            get {
                return ResourceManager.GetString("EnumSunday", eo);
            }
        }
        
        public static string EnumThursday {
            get {
                return ResourceManager.GetString("EnumThursday", eo);
            }
        }
        
        public static string EnumTuesday {
            get {
                return ResourceManager.GetString("EnumTuesday", eo);
            }
        }
        
        public static string EnumWednesday {
            get {
                return ResourceManager.GetString("EnumWednesday", eo);
            }
        }
        
        public static string EnumWeekly {
            get {
                return ResourceManager.GetString("EnumWeekly", eo);
            }
        }
        
        public static string ErrorPairIsAleadyRunning {
            get {
                return ResourceManager.GetString("ErrorPairIsAleadyRunning", eo);
            }
        }
        
        public static string ErrorYouAreUsingALDSLicence {
            get {
                return ResourceManager.GetString("ErrorYouAreUsingALDSLicence", eo);
            }
        }
        
        public static string EULAAutomaticSubmitTrade {
            get {
                return ResourceManager.GetString("EULAAutomaticSubmitTrade", eo);
            }
        }
        
        public static string EULAOneClickingMode {
            get {
                return ResourceManager.GetString("EULAOneClickingMode", eo);
            }
        }
        
        public static string EULATpSlOpen {
            get {
                return ResourceManager.GetString("EULATpSlOpen", eo);
            }
        }
        
        public static string gbBbottyPremium {
            get {
                return ResourceManager.GetString("gbBbottyPremium", eo);
            }
        }
        
        public static string gbBotCommands {
            get {
                return ResourceManager.GetString("gbBotCommands", eo);
            }
        }
        
        public static string gbWellaVoTutorial {
            get {
                return ResourceManager.GetString("gbWellaVoTutorial", eo);
            }
        }
    }
}
