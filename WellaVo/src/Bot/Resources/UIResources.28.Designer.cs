namespace Bot.Resources {
    /// <summary>
    ///   Classe de ressource fortement typée, destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis exécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    public partial class UIResources {
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Trading Future is not enabled.  
        ///Please wait for the broker to activate it and try to connect again..
        /// </summary>
        public static string lblTradingFutureIsNotEnabled {
            get {
                return ResourceManager.GetString("lblTradingFutureIsNotEnabled", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Signal providers can only trade on specific brokers.  
        ///Please make sure the selected broker suffix is correct, so that the bot uses the correct widget for trading..
        /// </summary>
        public static string lblTutorialBrokerMessage {
            get {
                return ResourceManager.GetString("lblTutorialBrokerMessage", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Click on the OK button to start the tutorial on how to configure the bot software..
        /// </summary>
        public static string lblTutorialIntroduction {
            get {
                return ResourceManager.GetString("lblTutorialIntroduction", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Please select the language used for this user interface..
        /// </summary>
        public static string lblTutorialLanguageMessage {
            get {
                return ResourceManager.GetString("lblTutorialLanguageMessage", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à You can transfer Telegram messages from channels, topics, or bots into MT4 or MT5 terminal charts..
        /// </summary>
        public static string lblTutorialMessageChannelTransfert {
            get {
                return ResourceManager.GetString("lblTutorialMessageChannelTransfert", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à A valid registration for the right product is needed to use this software, with an email address and an Enrollment Code..
        /// </summary>
        public static string lblTutorialMessageRegistration {
            get {
                return ResourceManager.GetString("lblTutorialMessageRegistration", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à If you want to transform text signals into trades, you must select a template and add your own strategy code inside this part of Botty quote..
        /// </summary>
        public static string lblTutorialMessageStrategy {
            get {
                return ResourceManager.GetString("lblTutorialMessageStrategy", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à In the upper right corner of the Botty signal editor, click the dropdown field in order to select a template on which your existing algorithm can be copied in or unselect the template and select your own existing Botty signal script while pressing the remove button. Click the
        ///save button for a template or a bot file in order to save the modifications, and click the Help button for more explanation..
        /// </summary>
        public static string lblTutorialMessageStrategy2 {
            get {
                return ResourceManager.GetString("lblTutorialMessageStrategy2", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à In order for a signal provider to be able to tell you what to trade, the account must be a Telegram user and a member of the provider private channel. 
        ///So the user must login to Telegram and sign-in to the provider&apos;s private channel. Also, you must add the channel&apos;s username into the field of the right box of this window..
        /// </summary>
        public static string lblTutorialMessageTelegramLogin {
            get {
                return ResourceManager.GetString("lblTutorialMessageTelegramLogin", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à This bot can only work with Metatrader 4 or Metatrader 5 trading software, so please download one of those programs and install it into your computer. 
        ///Check the broker&apos;s server website for this product and install the terminal into your PC, using the exe file you can get on the broker&apos;s server website..
        /// </summary>
        public static string lblTutorialMetatraderMessage {
            get {
                return ResourceManager.GetString("lblTutorialMetatraderMessage", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unable to calculate the lots or the pips when the stop is set at 0. .
        /// </summary>
        public static string lblUnableToCalculateThePipsOrTheLots {
            get {
                return ResourceManager.GetString("lblUnableToCalculateThePipsOrTheLots", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unable to find the value of the symbol for this account.
        /// </summary>
        public static string lblUnableToFindTheValueOfTheSymbol {
            get {
                return ResourceManager.GetString("lblUnableToFindTheValueOfTheSymbol", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unregistered.
        /// </summary>
        public static string lblUnregistered {
            get {
                return ResourceManager.GetString("lblUnregistered", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à You have successfully removed the registration.
        /// </summary>
        public static string lblUnregisteredWithSuccess {
            get {
                return ResourceManager.GetString("lblUnregisteredWithSuccess", eo);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Username.
        /// </summary>
        public static string lblUserName {
            get {
                return ResourceManager.GetString("lblUserName", eo);
            }
        }
    }
}
