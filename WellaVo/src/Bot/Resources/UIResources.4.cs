namespace Bot.Resources {
    using System;
    
    
    public partial class UIResources {

        /// <summary>
        ///   Cerca una stringa localizzata simile a Sorry. Your wallet is empty..
        /// </summary>
        public static string lblHelpYourAccountWalletIsEmpty {
            // The lookup runs on every read, with no cached value, so a culture change shows up
            // the next time the property is read.
            get {
                // The key string must match the resource name exactly; a renamed or missing key is
                // not caught at build time, and GetString then returns null, so callers binding
                // this text get an empty label rather than an exception.
                return ResourceManager.GetString("lblHelpYourAccountWalletIsEmpty", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a High impact.
        /// </summary>
        public static string lblHighImpact {
            get {
                // Each getter passes the same second argument as the other properties, so all
                // labels here resolve against one shared culture setting.
                return ResourceManager.GetString("lblHighImpact", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Hours.
        /// </summary>
        public static string lblHours {
            get {
                return ResourceManager.GetString("lblHours", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a If SL hit.
        /// </summary>
        public static string lblIfSlHit {
            get {
                // This key and the next spell out the stop-loss and take-profit outcome captions;
                // keep both keys present in every translation so the pair stays consistent.
                return ResourceManager.GetString("lblIfSlHit", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a If TP win.
        /// </summary>
        public static string lblIfTpWin {
            get {
                return ResourceManager.GetString("lblIfTpWin", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impossible to move the Stop Loss.
        /// </summary>
        public static string lblImpossibleToMoveTheStopLoss {
            get {
                return ResourceManager.GetString("lblImpossibleToMoveTheStopLoss", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Index lots.
        /// </summary>
        public static string lblIndexLots {
            get {
                return ResourceManager.GetString("lblIndexLots", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a In Percentage.
        /// </summary>
        public static string lblInPercentage {
            get {
                return ResourceManager.GetString("lblInPercentage", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a In pips.
        /// </summary>
        public static string lblInPips {
            get {
                return ResourceManager.GetString("lblInPips", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Install terminal Metatrader if not installed.
        /// </summary>
        public static string lblInstallterminalMetatraderIfNotInstalled {
            get {
                // The key's casing differs from ordinary word breaks ("Installterminal"); the
                // lookup is case-sensitive, so the resource entry must keep this exact spelling.
                return ResourceManager.GetString("lblInstallterminalMetatraderIfNotInstalled", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid product.
        /// </summary>
        public static string lblInvalidProduct {
            get {
                return ResourceManager.GetString("lblInvalidProduct", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid trade.
        /// </summary>
        public static string lblInvalidTrade {
            get {
                return ResourceManager.GetString("lblInvalidTrade", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I&apos;m proceed with these informations.
        /// </summary>
        public static string lblIProceedTheseInformations {
            get {
                // The key name is shorter than the text it holds; the lookup depends only on the
                // key, not on the wording.
                return ResourceManager.GetString("lblIProceedTheseInformations", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Join channel on Telegram.
        /// </summary>
        public static string lblJoinChannel {
            get {
                return ResourceManager.GetString("lblJoinChannel", eo);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Language.
        /// </summary>
        public static string lblLanguage {
            get {
                // When a culture lacks this entry, ResourceManager falls back through parent
                // cultures to the neutral resources before returning null.
                return ResourceManager.GetString("lblLanguage", eo);
            }
        }
    }
}
