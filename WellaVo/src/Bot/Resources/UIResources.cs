/*
 * Exposes help-button text as static string properties, each returning the resource stored under a
 * key that matches the property's name. Every getter calls ResourceManager.GetString with its key
 * and eo. Nothing is cached here, so each read does a new lookup. Callers need no instance of the
 * class.
 */
namespace Bot.Resources {
    public partial class UIResources {
        
        public static string butHelpMaximumTradeAmont {
            get {
                // The key literal repeats the property name by hand. Renaming the property does
                // not change the lookup key, so the two must be edited together.
                return ResourceManager.GetString("butHelpMaximumTradeAmont", eo);
            }
        }
        
        public static string butHelpMaxSizeOnStopLoss {
            get {
                return ResourceManager.GetString("butHelpMaxSizeOnStopLoss", eo);
            }
        }
        
        public static string butHelpMinSizeOnStopLoss {
            get {
                return ResourceManager.GetString("butHelpMinSizeOnStopLoss", eo);
            }
        }
        
        public static string butHelpMoneyManagement {
            get {
                return ResourceManager.GetString("butHelpMoneyManagement", eo);
            }
        }
        
        public static string butHelpOverrideBalance {
            get {
                return ResourceManager.GetString("butHelpOverrideBalance", eo);
            }
        }
        
        public static string butHelpOverrideSlWithPips {
            get {
                return ResourceManager.GetString("butHelpOverrideSlWithPips", eo);
            }
        }
        
        public static string butHelpOverrideTPWithPips {
            get {
                return ResourceManager.GetString("butHelpOverrideTPWithPips", eo);
            }
        }
        
        public static string butHelpPairSettings {
            get {
                return ResourceManager.GetString("butHelpPairSettings", eo);
            }
        }
        
        public static string butHelpPartialClosure {
            get {
                return ResourceManager.GetString("butHelpPartialClosure", eo);
            }
        }
        
        public static string butHelpRecoverTrade {
            get {
                return ResourceManager.GetString("butHelpRecoverTrade", eo);
            }
        }
        
        public static string butHelpReplaceTP3ByLastTP {
            get {
                return ResourceManager.GetString("butHelpReplaceTP3ByLastTP", eo);
            }
        }
        
        public static string buthelpResetToMinLots {
            // This key keeps the lowercase "buthelp" spelling of its property name, unlike the
            // other keys here, so "butHelpResetToMinLots" would be a different string.
            get {
                return ResourceManager.GetString("buthelpResetToMinLots", eo);
            }
        }
        
        public static string butHelpSmartCloseHalf {
            get {
                return ResourceManager.GetString("butHelpSmartCloseHalf", eo);
            }
        }
        
        public static string butHelpSmartEdit {
            get {
                return ResourceManager.GetString("butHelpSmartEdit", eo);
            }
        }
        
        public static string butHelpSmartEntry {
            // Like every getter here, this returns whatever GetString yields for the key. There is
            // no setter, so the text can change only through the resources.
            get {
                return ResourceManager.GetString("butHelpSmartEntry", eo);
            }
        }
    }
}
