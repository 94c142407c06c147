namespace Bot.Resources {
    using System;
    
    
    public partial class UIResources {
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Trading by Schedule.
        /// </summary>
        public static string lblAllowTradingBySchedule {
            get {
                // The key passed here must match an entry name in the resource file exactly.
                // Renaming the property does not rename the key, so the two must be changed
                // together. Each access does a fresh lookup, so the returned text follows whatever
                // eo holds at the time of the call.
                return ResourceManager.GetString("lblAllowTradingBySchedule", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Trading by WeekDay.
        /// </summary>
        public static string lblAllowTradingByWeekDay {
            get {
                return ResourceManager.GetString("lblAllowTradingByWeekDay", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Trading of type Futures.
        /// </summary>
        public static string lblAllowTradingOfTypeFutures {
            get {
                return ResourceManager.GetString("lblAllowTradingOfTypeFutures", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Unique Action Type.
        /// </summary>
        public static string lblAllowUniqueActionType {
            get {
                return ResourceManager.GetString("lblAllowUniqueActionType", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All the channels checked must have a risk that is not equals to zero!.
        /// </summary>
        public static string lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero {
            get {
                // This message is built from a key that spells out its whole sentence. If the
                // wording in the resource file changes, the key stays as it is, so the key text
                // can drift from what the user sees.
                return ResourceManager.GetString("lblAllTheChannelsCheckedMustHaveARiskThatIsNotEqualsToZero", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All your trades, have been closed!.
        /// </summary>
        public static string lblAllYourTradesHaveBeenClosed {
            get {
                // If the key is missing from the resource set that the lookup uses, GetString
                // returns null rather than throwing. Callers that display the value directly would
                // then show an empty label.
                return ResourceManager.GetString("lblAllYourTradesHaveBeenClosed", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At price.
        /// </summary>
        public static string lblAtPrice {
            get {
                return ResourceManager.GetString("lblAtPrice", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication Failed!.
        /// </summary>
        public static string lblAuthenticationFailed {
            get {
                return ResourceManager.GetString("lblAuthenticationFailed", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic Partial Closure.
        /// </summary>
        public static string lblAutomaticPartialClosure {
            get {
                return ResourceManager.GetString("lblAutomaticPartialClosure", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic Shifting of the SL.
        /// </summary>
        public static string lblAutomaticShiftingOfTheSL {
            get {
                return ResourceManager.GetString("lblAutomaticShiftingOfTheSL", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic Trading Disabled.
        /// </summary>
        public static string lblAutomaticTradingDisabled {
            get {
                // This label and lblAutomaticTradingEnabled describe opposite states of one
                // setting. Their keys should be kept as a pair, so a toggle that switches between
                // them finds both.
                return ResourceManager.GetString("lblAutomaticTradingDisabled", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic Trading Enabled.
        /// </summary>
        public static string lblAutomaticTradingEnabled {
            get {
                return ResourceManager.GetString("lblAutomaticTradingEnabled", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automation of telegram order.
        /// </summary>
        public static string lblAutomationOfTelegramOrder {
            get {
                return ResourceManager.GetString("lblAutomationOfTelegramOrder", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Submit false.
        /// </summary>
        public static string lblAutoSubmitFalse {
            get {
                // The displayed text includes the literal word "false", so this label describes a
                // single fixed state rather than a value filled in at run time.
                return ResourceManager.GetString("lblAutoSubmitFalse", eo);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Submit Trade.
        /// </summary>
        public static string lblAutoSubmitTrade {
            get {
                return ResourceManager.GetString("lblAutoSubmitTrade", eo);
            }
        }
    }
}
