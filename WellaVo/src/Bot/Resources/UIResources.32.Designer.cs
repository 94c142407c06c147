namespace Bot.Resources {
    public partial class UIResources {
        
        public static string butConnectMetatraderLegacy {
            get {
                return ResourceManager.GetString(a.e.car(16827), eo);
            }
        }
        
        public static string butConnectTelegramBot {
            get {
                return ResourceManager.GetString(a.e.car(16962), eo);
            }
        }
        
        public static string butConnectToMt4 {
            get {
                return ResourceManager.GetString(a.e.car(16925), eo);
            }
        }
        
        public static string butContactSupport {
            get {
                return ResourceManager.GetString(a.e.car(16896), eo);
            }
        }
        
        public static string butContinueLater {
            get {
                return ResourceManager.GetString(a.e.car(17095), eo);
            }
        }
        
        public static string butDecline {
            get {
                return ResourceManager.GetString(a.e.car(17051), eo);
            }
        }
        
        public static string butDisconnectMetatrader {
            get {
                return ResourceManager.GetString(a.e.car(17080), eo);
            }
        }
        
        public static string butDisconnectTelegram {
            get {
                return ResourceManager.GetString(a.e.car(17235), eo);
            }
        }
        
        public static string butDisconnectTelegramBot {
            get {
                return ResourceManager.GetString(a.e.car(17270), eo);
            }
        }
        
        public static string butDownload {
            get {
                return ResourceManager.GetString(a.e.car(17168), eo);
            }
        }
        
        public static string butDownloadAndInstall {
            get {
                return ResourceManager.GetString(a.e.car(17202), eo);
            }
        }
        
        public static string butDownloadMetatraderFor {
            get {
                return ResourceManager.GetString(a.e.car(17404), eo);
            }
        }
        
        public static string butEdit {
            get {
                return ResourceManager.GetString(a.e.car(24294), eo);
            }
        }
        
        public static string butExportSettings {
            get {
                return ResourceManager.GetString(a.e.car(24254), eo);
            }
        }
        
        public static string butExportToCSV {
            get {
                return ResourceManager.GetString(a.e.car(24574), eo);
            }
        }
    }
}
