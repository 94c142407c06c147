namespace Bot.Resources {
    public partial class UIResources {
        
        public static string msgHelpSmartTPMultiple {
            get {
                return ResourceManager.GetString("msgHelpSmartTPMultiple", eo);
            }
        }
        
        public static string msgHelpSmartTPUnique {
            get {
                return ResourceManager.GetString("msgHelpSmartTPUnique", eo);
            }
        }
        
        public static string msgInvalidEmailformat {
            get {
                return ResourceManager.GetString("msgInvalidEmailformat", eo);
            }
        }
        
        public static string msgLegacyEnabled {
            get {
                return ResourceManager.GetString("msgLegacyEnabled", eo);
            }
        }
        
        public static string msgTradeBlock {
            get {
                return ResourceManager.GetString("msgTradeBlock", eo);
            }
        }
        
        public static string msgTradeDisabled {
            get {
                return ResourceManager.GetString("msgTradeDisabled", eo);
            }
        }
        
        public static string msgVolumeIncorrect {
            get {
                return ResourceManager.GetString("msgVolumeIncorrect", eo);
            }
        }
        
        public static string msgYourApplicationErrorReportWasSentToUsThankYou {
            get {
                return ResourceManager.GetString("msgYourApplicationErrorReportWasSentToUsThankYou", eo);
            }
        }
        
        public static string TelegramBotCannotBeFound {
            get {
                return ResourceManager.GetString("TelegramBotCannotBeFound", eo);
            }
        }
    }
}
