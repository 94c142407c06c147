namespace Bot.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class UIResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Resend Error Report.
        /// </summary>
        public static string butSendErrorReport {
            get {
                return ResourceManager.GetString("butSendErrorReport", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string butSettings {
            get {
                return ResourceManager.GetString("butSettings", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip.
        /// </summary>
        public static string butSkip {
            get {
                return ResourceManager.GetString("butSkip", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        public static string butStartMetatrader {
            get {
                return ResourceManager.GetString("butStartMetatrader", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Telegram Login.
        /// </summary>
        public static string butTelegramLogin {
            get {
                return ResourceManager.GetString("butTelegramLogin", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One Trade Per Symbol.
        /// </summary>
        public static string butUniqueTradePerPair {
            get {
                return ResourceManager.GetString("butUniqueTradePerPair", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unregister .
        /// </summary>
        public static string butUnregister {
            get {
                return ResourceManager.GetString("butUnregister", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete License.
        /// </summary>
        public static string butUnregisterLicense {
            get {
                return ResourceManager.GetString("butUnregisterLicense", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string butYes {
            get {
                return ResourceManager.GetString("butYes", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Withdraw Method.
        /// </summary>
        public static string chkChoose {
            get {
                return ResourceManager.GetString("chkChoose", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get Signal From Another Metatrader.
        /// </summary>
        public static string chkSendToMyMetatrader {
            get {
                return ResourceManager.GetString("chkSendToMyMetatrader", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar To Telegram Channel.
        /// </summary>
        public static string chkSendToTelegramChannel {
            get {
                return ResourceManager.GetString("chkSendToTelegramChannel", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily.
        /// </summary>
        public static string EnumDaily {
            get {
                return ResourceManager.GetString("EnumDaily", eo);
            }
        }
        
        public static string EnumFriday {
            get {
                return ResourceManager.GetString("EnumFriday", eo);
            }
        }
        
        public static string EnumMonday {
            get {
                return ResourceManager.GetString("EnumMonday", eo);
            }
        }
    }
}
