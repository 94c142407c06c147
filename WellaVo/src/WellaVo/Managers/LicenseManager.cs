/*
 * Keeps the application's license state in static fields and exchanges license data with the
 * server through RequestServerManager. IsRegisteredAsync checks the stored license and writes the
 * outcome through the IsRegistered setter, which raises OnRegistrationChanged for subscribers.
 * TryRegisterLicense and TryUnRegisterLicense check the entered email and key, call the server,
 * and turn the server's Result into a success flag plus a localized message. Setting IsDalnoVel
 * starts Firebase initialization in the background.
 */
using Bot.Resources;
using WellaVo.Settings;
using WellaVo.ViewModel;
using RestClientBotty;
using RestClientBotty.Enums;
using System;
using System.ComponentModel;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WellaVo.Model;
using System.Net.Http;
using Result = RestClientBotty.Result;

namespace WellaVo.Managers;

public static class LicenseManager
{
    private static DateTime _expirationDate;
    private static bool _isRegistered;
    private static bool _isPremium;
    private static bool _isDalnoVel;

    public static DateTime ExpirationDate
    {
        get => _expirationDate;
        internal set => _expirationDate = value;
    }
    public static bool IsRegistered
    {
        get => _isRegistered;
        set
        {
            _isRegistered = value;
            // Raised on every assignment, even when the value does not change, so subscribers run
            // again for repeated results.
            OnRegistrationChanged?.Invoke(_isRegistered);
        }
    }
    public static BrokerPremium BrokerPremium;
    public static bool IsPremium
    {
        get => _isPremium;
        set => _isPremium = value;
    }
    public static bool IsDalnoVel
    {
        get => _isDalnoVel;
        set
        {
            _isDalnoVel = value;
            // The setter returns at once and does not wait for this work. Firebase is initialized
            // with the new flag before any reply listener is attached.
            Task.Run(async () =>
            {
                await FirebaseManager.Init(value);

                foreach (var item in SettingsManager.Historical.RunningsTradeList)
                {
                    try
                    {
                        // Each running trade gets its own try block, so an exception for one
                        // FirebaseID is swallowed and the rest of the list is still processed.
                        FirebaseManager.InitReply(item.FirebaseID);
                    }
                    catch { }
                }
            });
        }
    }
    public static async Task<bool> IsRegisteredAsync()
    {
        var info = await RequestServerManager.GetLicenseInfo();

        // A null response or any Result other than Ok gives false. The value is stored through the
        // IsRegistered setter, so OnRegistrationChanged fires on every check.
        return IsRegistered = info is { Result: Result.Ok } x && x.Result == Result.Ok;
    }

    public static async Task<(bool result, string msg, Result)> TryRegisterLicense(string email, string license)
    {
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(license))
            return (false, UIResources.msgAllFieldMustBeFill, Result.EmptyFields);

        var licenseInfo = await RequestServerManager.GetLicenseInfo(new LicenseModel
        {
            Email = email,
            License = license
        });

        // Only Ok reports success. This method does not change IsRegistered, and Result values not
        // listed here get the same message as InvalidLicense.
        return licenseInfo.Result switch
        {
            Result.Error => (false, UIResources.msg_LicenseOrEmailInvalid, licenseInfo.Result),
            Result.MachineDiff => (false, licenseInfo.ErrorMessage, licenseInfo.Result),
            Result.InvalidLicense => (false, UIResources.lblThisLicenseIsNotRecognizedByTheSystem, licenseInfo.Result),
            Result.Expired => (false, string.Format(UIResources.lblTheLicenseIsExpiried, licenseInfo.Data.ExpirationDate), licenseInfo.Result),
            Result.Ok => (true, UIResources.lblLicenseHasBeenRegistered, licenseInfo.Result),
            Result.ServerInMaintenance => (false, licenseInfo.ErrorMessage, licenseInfo.Result),
            _ => (false, UIResources.lblThisLicenseIsNotRecognizedByTheSystem, licenseInfo.Result)
        };
    }
    public static async Task<(bool result, string msg)> TryUnRegisterLicense(string email, string license)
    {
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(license))
            return (false, UIResources.msgAllFieldMustBeFill);

        var result = await RequestServerManager.ForceUnregisterLicense(new LicenseModel { Email = email, License = license });

        // Every failure result, whatever its cause, is shown as an unrecognized license.
        if (result.Result != Result.Ok)
            return (false, UIResources.lblThisLicenseIsNotRecognizedByTheSystem);

        return (true, UIResources.lblLicenseHasBeenUnregistered);
    }

    /// <summary>
    /// Receives the new value each time IsRegistered is assigned.
    /// </summary>
    public static Action<bool> OnRegistrationChanged;

    /// <summary>
    /// The licence key stored at registration; empty when there is none.
    /// </summary>
    public static string LicenseId => CredentialManager.TryGetPassword(Utils.Const.LICENSE_ID, out var licenseId) ? licenseId : string.Empty;
}
