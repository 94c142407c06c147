#pragma warning disable 1591

namespace Bot.Resources {

    public partial class UIResources {

        public static string lblSmartCloseHalf {
            get {
                return ResourceManager.GetString("lblSmartCloseHalf", eo);
            }
        }

        public static string lblSmartCloseHalfIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartCloseHalfIsDisabled", eo);
            }
        }

        public static string lblSmartCloseIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartCloseIsDisabled", eo);
            }
        }

        public static string lblSmartEdit {
            get {
                return ResourceManager.GetString("lblSmartEdit", eo);
            }
        }

        public static string lblSmartEntry {
            get {
                return ResourceManager.GetString("lblSmartEntry", eo);
            }
        }

        public static string lblSmartLaunch {
            get {
                return ResourceManager.GetString("lblSmartLaunch", eo);
            }
        }

        public static string lblSmartLaunchApplied {
            get {
                return ResourceManager.GetString("lblSmartLaunchApplied", eo);
            }
        }

        public static string lblSmartModificationApplied {
            get {
                return ResourceManager.GetString("lblSmartModificationApplied", eo);
            }
        }

        public static string lblSmartModificationIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartModificationIsDisabled", eo);
            }
        }

        public static string lblSmartModifySL {
            get {
                return ResourceManager.GetString("lblSmartModifySL", eo);
            }
        }

        public static string lblSmartModifySLIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartModifySLIsDisabled", eo);
            }
        }

        public static string lblSmartModifyTP {
            get {
                return ResourceManager.GetString("lblSmartModifyTP", eo);
            }
        }

        public static string lblSmartModifyTPIsDisabled {
            get {
                return ResourceManager.GetString("lblSmartModifyTPIsDisabled", eo);
            }
        }

        public static string lblSmartModifyTradeAlreadyFinished {
            get {
                return ResourceManager.GetString("lblSmartModifyTradeAlreadyFinished", eo);
            }
        }

        public static string lblSmartNotification {
            get {
                return ResourceManager.GetString("lblSmartNotification", eo);
            }
        }
    }
}
#pragma warning restore 1591
