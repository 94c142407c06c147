/*
 * Status codes for license, registration, product and server checks, each name given an explicit
 * integer.
 */
namespace RestClientBotty
{
    public enum Result
    {
        Error = 0, NotFound = 1, Success = 2, LicenseAlreadyRegistered = 3, Yes = 4,
        No = 5, InvalidLicense = 6, LicenseExpired = 7, LicenseLock = 8,
        TpNotFound = 9, SlNotFound = 10, InvalidProduct = 11, IsTelverex = 12,
        Unknown = 13, Registered = 14, Premium = 15, Trial = 16, EmptyFields = 17,
        MachineDiff = 18, ServerInMaintenance = 19,
        // Names the managers use for the values above.
        Ok = Success, NotOk = Error, Expired = LicenseExpired,
        /// <summary>
        /// Each alias has its target's integer, so Ok equals Success and ToString on that value may
        /// give either name.
        /// </summary>
        AlreadyRegistered = LicenseAlreadyRegistered, LicenseExists = LicenseAlreadyRegistered
    }
}
