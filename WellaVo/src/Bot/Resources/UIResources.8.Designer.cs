namespace Bot.Resources {
    public partial class UIResources {

        public static string gbTradingStrategy {
            get {
                return ResourceManager.GetString(a.e.car(10551), eo);
            }
        }

        public static string gbVPS {
            get {
                return ResourceManager.GetString(a.e.car(10703), eo);
            }
        }

        public static string gbYourAreNotFollowingAnyChannel {
            get {
                return ResourceManager.GetString(a.e.car(10750), eo);
            }
        }

        public static string helpLicense {
            get {
                return ResourceManager.GetString(a.e.car(10686), eo);
            }
        }

        public static string LastTradeFinishInBEMartingale {
            get {
                return ResourceManager.GetString(a.e.car(10656), eo);
            }
        }

        public static string LastTradeFinishInLooseMartingale {
            get {
                return ResourceManager.GetString(a.e.car(10820), eo);
            }
        }

        public static string lblAccountBalance {
            get {
                return ResourceManager.GetString(a.e.car(10769), eo);
            }
        }

        public static string lblAccountCurrency {
            get {
                return ResourceManager.GetString(a.e.car(10814), eo);
            }
        }

        public static string lblAccountSettings {
            get {
                return ResourceManager.GetString(a.e.car(10936), eo);
            }
        }

        public static string lblActionType {
            get {
                return ResourceManager.GetString(a.e.car(11088), eo);
            }
        }

        public static string lblActionTypeIsANormalMessage {
            get {
                return ResourceManager.GetString(a.e.car(11235), eo);
            }
        }

        public static string lblAdaptBrokerSpread {
            get {
                return ResourceManager.GetString(a.e.car(11149), eo);
            }
        }

        public static string lblAdvancedMode {
            get {
                return ResourceManager.GetString(a.e.car(11171), eo);
            }
        }

        public static string lblAfter {
            get {
                return ResourceManager.GetString(a.e.car(9280), eo);
            }
        }

        public static string lblAlias {
            get {
                return ResourceManager.GetString(a.e.car(9343), eo);
            }
        }
    }
}
