namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblConnectYourBrokerAccount {
            get {
                return ResourceManager.GetString("lblConnectYourBrokerAccount", eo);
            }
        }
        
        public static string lblCountry {
            get {
                return ResourceManager.GetString("lblCountry", eo);
            }
        }
        
        public static string lblCreateSLOpen {
            get {
                return ResourceManager.GetString("lblCreateSLOpen", eo);
            }
        }
        
        public static string lblCreateTPOpen {
            get {
                return ResourceManager.GetString("lblCreateTPOpen", eo);
            }
        }
        
        public static string lblCreateTPSLOpen {
            get {
                return ResourceManager.GetString("lblCreateTPSLOpen", eo);
            }
        }
        
        public static string lblCryptoLots {
            get {
                return ResourceManager.GetString("lblCryptoLots", eo);
            }
        }
        
        public static string lblCurrent {
            get {
                return ResourceManager.GetString("lblCurrent", eo);
            }
        }
        
        public static string lblCurrentUTC {
            get {
                return ResourceManager.GetString("lblCurrentUTC", eo);
            }
        }
        
        public static string lblCurrentVersion {
            get {
                return ResourceManager.GetString("lblCurrentVersion", eo);
            }
        }
        
        public static string lblCustomScheduleBlocked {
            get {
                return ResourceManager.GetString("lblCustomScheduleBlocked", eo);
            }
        }
        
        public static string lblDays {
            get {
                return ResourceManager.GetString("lblDays", eo);
            }
        }
        
        public static string lblDetails {
            get {
                return ResourceManager.GetString("lblDetails", eo);
            }
        }
        
        public static string lblDidYouNoticeThat {
            get {
                return ResourceManager.GetString("lblDidYouNoticeThat", eo);
            }
        }
        
        public static string lblDisconnected {
            get {
                return ResourceManager.GetString("lblDisconnected", eo);
            }
        }
        
        public static string lblDisconnectionFromApplication {
            get {
                return ResourceManager.GetString("lblDisconnectionFromApplication", eo);
            }
        }
    }
}
