namespace Bot.Resources {
    public partial class UIResources {
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a uma mensagem de boas-vindas.
        /// </summary>
        public static string lblWelcomeMessage {
            get {
                return ResourceManager.GetString("lblWelcomeMessage", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a With.
        /// </summary>
        public static string lblWith {
            get {
                return ResourceManager.GetString("lblWith", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a You Cannot Enable This Settings With Balance Empty.
        /// </summary>
        public static string lblYouCantEnabledThisSettingsWithBalanceEmpty {
            get {
                return ResourceManager.GetString("lblYouCantEnabledThisSettingsWithBalanceEmpty", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a You has disabled this action type for this pair!!.
        /// </summary>
        public static string lblYouHaveDisabledThisactionTypeForThisPair {
            get {
                return ResourceManager.GetString("lblYouHaveDisabledThisactionTypeForThisPair", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a You have no license yet!!.
        /// </summary>
        public static string lblYouHaveNoLicenseYet {
            get {
                return ResourceManager.GetString("lblYouHaveNoLicenseYet", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a You have to enable ATP.
        /// </summary>
        public static string lblYouHaveToEnableATP {
            get {
                return ResourceManager.GetString("lblYouHaveToEnableATP", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Your Account Wallet Is Empty.
        /// </summary>
        public static string lblYourAccountWalletIsEmpty {
            get {
                return ResourceManager.GetString("lblYourAccountWalletIsEmpty", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a  Your Telegram Account Is Not Connected!!.
        /// </summary>
        public static string lblYourTelegramAccountIsNotConnected {
            get {
                return ResourceManager.GetString("lblYourTelegramAccountIsNotConnected", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Your Trading Account Is Not Connected!!.
        /// </summary>
        public static string lblYourTradingAccountIsNotConnected {
            get {
                return ResourceManager.GetString("lblYourTradingAccountIsNotConnected", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Connecting WellaVo to metatrader....
        /// </summary>
        public static string loadConnectionBottyToMetatrader {
            get {
                return ResourceManager.GetString("loadConnectionBottyToMetatrader", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Generation Alias....
        /// </summary>
        public static string loadGenerationAlias {
            get {
                return ResourceManager.GetString("loadGenerationAlias", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Mt4 not installed!!.
        /// </summary>
        public static string loadMtApiNotInstalled {
            get {
                return ResourceManager.GetString("loadMtApiNotInstalled", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Reconnecting Mt API.
        /// </summary>
        public static string loadReconnectingMtApi {
            get {
                return ResourceManager.GetString("loadReconnectingMtApi", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Loading settings into Metatrader....
        /// </summary>
        public static string loadSettingsIntoMetatrader {
            get {
                return ResourceManager.GetString("loadSettingsIntoMetatrader", eo);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Load Show All Pair Into Metatrader....
        /// </summary>
        public static string loadShowAllPairIntoMetatrader {
            get {
                return ResourceManager.GetString("loadShowAllPairIntoMetatrader", eo);
            }
        }
    }
}
