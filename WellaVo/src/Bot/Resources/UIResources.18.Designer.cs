namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblOverrideSLApplied {
            get {
                return ResourceManager.GetString("lblOverrideSLApplied", eo);
            }
        }
        
        public static string lblOverrideSlWithPips {
            get {
                return ResourceManager.GetString("lblOverrideSlWithPips", eo);
            }
        }
        
        public static string lblOverrideTPApplied {
            get {
                return ResourceManager.GetString("lblOverrideTPApplied", eo);
            }
        }
        
        public static string lblOverrideTPWithPips {
            get {
                return ResourceManager.GetString("lblOverrideTPWithPips", eo);
            }
        }
        
        public static string lblPair {
            get {
                return ResourceManager.GetString("lblPair", eo);
            }
        }
        
        public static string lblPartialClosure {
            get {
                return ResourceManager.GetString("lblPartialClosure", eo);
            }
        }
        
        public static string lblPartialClosureOf {
            get {
                return ResourceManager.GetString("lblPartialClosureOf", eo);
            }
        }
        
        public static string lblPassword {
            get {
                return ResourceManager.GetString("lblPassword", eo);
            }
        }
        
        public static string lblPasswordMetatrader {
            get {
                return ResourceManager.GetString("lblPasswordMetatrader", eo);
            }
        }
        
        public static string lblPendingOrdersExpiration {
            get {
                return ResourceManager.GetString("lblPendingOrdersExpiration", eo);
            }
        }
        
        public static string lblPhoneNumber {
            get {
                return ResourceManager.GetString("lblPhoneNumber", eo);
            }
        }
        
        public static string lblPleaseChooseYourCountryAndEnterYourFullPhoneNumber {
            get {
                return ResourceManager.GetString("lblPleaseChooseYourCountryAndEnterYourFullPhoneNumber", eo);
            }
        }
        
        public static string lblPleaseConnectYourMt4ToIxtarioBeforeContinue {
            get {
                return ResourceManager.GetString("lblPleaseConnectYourMt4ToIxtarioBeforeContinue", eo);
            }
        }
        
        public static string lblPleaseSelectWichMetatraderYouUse {
            get {
                return ResourceManager.GetString("lblPleaseSelectWichMetatraderYouUse", eo);
            }
        }
        
        public static string lblPleaseSelectYourBroker {
            get {
                return ResourceManager.GetString("lblPleaseSelectYourBroker", eo);
            }
        }
    }
}
