#pragma warning disable 1591

namespace Bot.Resources {
    public partial class UIResources {

        public static string lblLastTP {
            get {
                return ResourceManager.GetString("lblLastTP", eo);
            }
        }
        
        public static string lblLegal {
            get {
                return ResourceManager.GetString("lblLegal", eo);
            }
        }
        
        public static string lblLicense {
            get {
                return ResourceManager.GetString("lblLicense", eo);
            }
        }
        
        public static string lblLicenseAlreadyRegisteredDoYouHaveUnregisteredYourOlderApplication {
            get {
                return ResourceManager.GetString("lblLicenseAlreadyRegisteredDoYouHaveUnregisteredYourOlderApplication", eo);
            }
        }
        
        public static string lblLicenseExpired {
            get {
                return ResourceManager.GetString("lblLicenseExpired", eo);
            }
        }
        
        public static string lblLicenseHasBeenUnregistered {
            get {
                return ResourceManager.GetString("lblLicenseHasBeenUnregistered", eo);
            }
        }
        
        public static string lblLicenseInvalid {
            get {
                return ResourceManager.GetString("lblLicenseInvalid", eo);
            }
        }
        
        public static string lblLicenseLock {
            get {
                return ResourceManager.GetString("lblLicenseLock", eo);
            }
        }
        
        public static string lblLicenseStatus {
            get {
                return ResourceManager.GetString("lblLicenseStatus", eo);
            }
        }
        
        public static string lblLicenseSuccessfullyRegistered {
            get {
                return ResourceManager.GetString("lblLicenseSuccessfullyRegistered", eo);
            }
        }
        
        public static string lblLoading {
            get {
                return ResourceManager.GetString("lblLoading", eo);
            }
        }
        
        public static string lblLogin {
            get {
                return ResourceManager.GetString("lblLogin", eo);
            }
        }
        
        public static string lblLoginMetatrader {
            get {
                return ResourceManager.GetString("lblLoginMetatrader", eo);
            }
        }
        
        public static string lblLoose {
            get {
                return ResourceManager.GetString("lblLoose", eo);
            }
        }
        
        public static string lblLotStep {
            get {
                return ResourceManager.GetString("lblLotStep", eo);
            }
        }
    }
}
