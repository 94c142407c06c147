namespace Bot.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    public partial class UIResources {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start ähnelt.
        /// </summary>
        public static string lblStart {
            get {
                return ResourceManager.GetString("lblStart", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die started ähnelt.
        /// </summary>
        public static string lblStarted {
            get {
                return ResourceManager.GetString("lblStarted", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start Metatrader and connect your account ähnelt.
        /// </summary>
        public static string lblStartMetatraderAndConnectYourTradingAccount {
            get {
                return ResourceManager.GetString("lblStartMetatraderAndConnectYourTradingAccount", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start tutorial ähnelt.
        /// </summary>
        public static string lblStartTutorial {
            get {
                return ResourceManager.GetString("lblStartTutorial", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Step ähnelt.
        /// </summary>
        public static string lblStep {
            get {
                return ResourceManager.GetString("lblStep", eo);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stoped ähnelt.
        /// </summary>
        public static string lblStoped {
            get {
                return ResourceManager.GetString("lblStoped", eo);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stop Loss ähnelt.
        /// </summary>
        public static string lblStopLoss {
            get {
                return ResourceManager.GetString("lblStopLoss", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stop Trade ähnelt.
        /// </summary>
        public static string lblStopTrade {
            get {
                return ResourceManager.GetString("lblStopTrade", eo);
            }
        }

        public static string lblStopTradingWithTarget {
            get {
                return ResourceManager.GetString("lblStopTradingWithTarget", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Success ähnelt.
        /// </summary>
        public static string lblSuccess {
            get {
                return ResourceManager.GetString("lblSuccess", eo);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Support ähnelt.
        /// </summary>
        public static string lblSupportNote {
            get {
                return ResourceManager.GetString("lblSupportNote", eo);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Symbol ähnelt.
        /// </summary>
        public static string lblSymbol {
            get {
                return ResourceManager.GetString("lblSymbol", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SymbolValue ähnelt.
        /// </summary>
        public static string lblSymbolValue {
            get {
                return ResourceManager.GetString("lblSymbolValue", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Take SL open ähnelt.
        /// </summary>
        public static string lblTakeSlOpen {
            get {
                return ResourceManager.GetString("lblTakeSlOpen", eo);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Take SL open Is Disabled ähnelt.
        /// </summary>
        public static string lblTakeSLOpenIsDisabled {
            get {
                return ResourceManager.GetString("lblTakeSLOpenIsDisabled", eo);
            }
        }
    }
}
