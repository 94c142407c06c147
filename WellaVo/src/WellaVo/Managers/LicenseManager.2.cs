/*
 * Holds process-wide license state and wraps the license calls to UserServices. Setting
 * IsRegistered notifies OnRegistrationChanged with the new value. The register and unregister
 * methods return tuples holding a success flag and a server error message, which is empty when
 * none was sent. TryRegisterLicense also returns a transport Result.
 */
using WellaVo.Settings;
using RestClientBotty;
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using RestClientBotty.Enums;

namespace WellaVo.Managers
{
    public static class LicenseManager
    {
        public static DateTime ExpirationDate { get; private set; }

        static bool isRegistered;
        /// <summary>
        /// The setter invokes OnRegistrationChanged on every assignment, even when the value does
        /// not change.
        /// </summary>
        public static bool IsRegistered
        {
            get => isRegistered;
            set
            {
                isRegistered = value;
                OnRegistrationChanged?.Invoke(isRegistered);
            }
        }

        public static BrokerPremium BrokerPremium;

        /// <summary>
        /// The result is only the verification call's success flag. The expiration date read on
        /// success is kept in a local, and neither ExpirationDate nor IsRegistered is set.
        /// </summary>
        public static async Task<bool> IsRegisteredAsync()
        {
            var result = await UserServices.VerifyLicense();
            var expirationDate = DateTime.Now;

            if (result.IsSuccessful)
            {
                expirationDate = result.Entity.ExpirationDateTime;
            }
            return result.IsSuccessful;
        }

        public static async Task<(bool, string, Result)> TryRegisterLicense(string email, string license)
        {
            // Registration is attempted only after verification succeeds; otherwise the
            // verification's Result is returned.
            var result = await UserServices.VerifyLicense();
            if (result.IsSuccessful)
            {
                var licenseToRegister = new LicenseModel(email, license);
                var licensedData = await UserServices.RegisterLicense(licenseToRegister);

                // There are two levels of success: the outer flag is the call itself, and
                // Entity.IsSuccessful is the server's verdict, which is the only source of an
                // error message.
                if (licensedData.IsSuccessful)
                {
                    if (licensedData.Entity.IsSuccessful)
                    {
                        ExpirationDate = licensedData.Entity.Entity.ExpirationDateTime;
                        // ExpirationDate changes only on this fully successful path. The third
                        // item is the verification's Result, not the registration's.
                        return (true, "", result.Result);
                    }

                    return (false, licensedData.Entity.ErrorMessage, result.Result);
                }

                return new(false, "", licensedData.Result);

            }
            return (false, "", result.Result);
        }

        public static async Task<(bool, string)> TryUnRegisterLicense(string email, string license)
        {
            var licenseToUnlicense = new LicenseModel(email, license);
            var mac = NetworkManager.GetMacAddress();
            // The MAC address string is sent as ASCII bytes in Token.
            var payload = new SaveInfoEntity()
            {
                Email = email,
                License = license,
                OS = "Windows",
                Token = Encoding.ASCII.GetBytes(mac),
                TokenType = (int)LicenseType.Email,
                ProgramId = 2,
                Version = Updater.RuntimeVersion.ToString()
            };
            var result = await UserServices.DeleteLicense(payload);

            if (result.IsSuccessful)
            {
                if (result.Entity.IsSuccessful)
                    return (true, "");
                else
                    return (false, result.Entity.ErrorMessage);
            }
            return new(false, "");
        }

        /// <summary>
        /// A public field, so any code may replace or clear it. The IsRegistered setter is what
        /// raises it.
        /// </summary>
        public static Action<bool> OnRegistrationChanged;

        static bool premium;
        /// <summary>
        /// A plain backing field with no notification, unlike IsRegistered.
        /// </summary>
        public static bool IsPremium { get => premium; set => premium = value; }
    }
}
