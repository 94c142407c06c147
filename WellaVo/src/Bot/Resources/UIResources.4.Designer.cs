namespace Bot.Resources {
    public partial class UIResources {
        
        public static string butLater {
            get {
                return ResourceManager.GetString("butLater", eo);
            }
        }
        
        public static string butManageMyAccount {
            get {
                return ResourceManager.GetString("butManageMyAccount", eo);
            }
        }
        
        public static string butModify {
            get {
                return ResourceManager.GetString("butModify", eo);
            }
        }
        
        public static string butNext {
            get {
                return ResourceManager.GetString("butNext", eo);
            }
        }
        
        public static string butNo {
            get {
                return ResourceManager.GetString("butNo", eo);
            }
        }
        
        public static string butOK {
            get {
                return ResourceManager.GetString("butOK", eo);
            }
        }
        
        public static string butPairSettings {
            get {
                return ResourceManager.GetString("butPairSettings", eo);
            }
        }
        
        public static string butRecoverTrade {
            get {
                return ResourceManager.GetString("butRecoverTrade", eo);
            }
        }
        
        public static string butRegister {
            get {
                return ResourceManager.GetString("butRegister", eo);
            }
        }
        
        public static string butRemove {
            get {
                return ResourceManager.GetString("butRemove", eo);
            }
        }
        
        public static string butRemoveBottyRunningTrades {
            get {
                return ResourceManager.GetString("butRemoveBottyRunningTrades", eo);
            }
        }
        
        public static string butReset {
            get {
                return ResourceManager.GetString("butReset", eo);
            }
        }
        
        public static string butSave {
            get {
                return ResourceManager.GetString("butSave", eo);
            }
        }
        
        public static string butSearch {
            get {
                return ResourceManager.GetString("butSearch", eo);
            }
        }
        
        public static string butSend {
            get {
                return ResourceManager.GetString("butSend", eo);
            }
        }
    }
}
