namespace Bot.Resources {
    public partial class UIResources {
        
        public static string lblMt4Settings {
            get {
                return ResourceManager.GetString("lblMt4Settings", eo);
            }
        }
        
        public static string lblMultiplier {
            get {
                return ResourceManager.GetString("lblMultiplier", eo);
            }
        }
        
        public static string lblNewUpdateAvailable {
            get {
                return ResourceManager.GetString("lblNewUpdateAvailable", eo);
            }
        }
        
        public static string lblNewVersion {
            get {
                return ResourceManager.GetString("lblNewVersion", eo);
            }
        }
        
        public static string lblNone {
            get {
                return ResourceManager.GetString("lblNone", eo);
            }
        }
        
        public static string lblNoneTpAvailable {
            get {
                return ResourceManager.GetString("lblNoneTpAvailable", eo);
            }
        }
        
        public static string lblNoPendingOrdersFound {
            get {
                return ResourceManager.GetString("lblNoPendingOrdersFound", eo);
            }
        }
        
        public static string lblNotFound {
            get {
                return ResourceManager.GetString("lblNotFound", eo);
            }
        }
        
        public static string lblNothingToModify {
            get {
                return ResourceManager.GetString("lblNothingToModify", eo);
            }
        }
        
        public static string lblOneClikingMode {
            get {
                return ResourceManager.GetString("lblOneClikingMode", eo);
            }
        }
        
        public static string lblOpenMetatraderWithIxtario {
            get {
                return ResourceManager.GetString("lblOpenMetatraderWithIxtario", eo);
            }
        }
        
        public static string lblOptional {
            get {
                return ResourceManager.GetString("lblOptional", eo);
            }
        }
        
        public static string lblOther {
            get {
                return ResourceManager.GetString("lblOther", eo);
            }
        }
        
        public static string lblOtherSearch {
            get {
                return ResourceManager.GetString("lblOtherSearch", eo);
            }
        }
        
        public static string lblOverrideBalance {
            get {
                return ResourceManager.GetString("lblOverrideBalance", eo);
            }
        }
    }
}
