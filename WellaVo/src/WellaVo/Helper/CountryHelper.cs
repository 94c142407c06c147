using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PhoneNumbers;

namespace WellaVo.Helper
{
    public static class CountryHelper
    {
        /// <summary>
        /// ISO two-letter code to country name (in the UI language) for every region that has a
        /// telephone dialling code; a region .NET does not know keeps its code as name.
        /// </summary>
        public static Dictionary<string, string> GetCountryAsync()
        {
            var result = new Dictionary<string, string>();
            foreach (var region in PhoneNumberUtil.GetInstance().GetSupportedRegions())
            {
                try
                {
                    result[region] = new RegionInfo(region).DisplayName;
                }
                catch (ArgumentException)
                {
                    result[region] = region;
                }
            }
            return result;
        }

        /// <summary>
        /// ISO two-letter code to dialling code, e.g. "ES" to "+34"; the same keys as GetCountryAsync.
        /// </summary>
        public static Dictionary<string, string> GetCountryPhoneNumberAsync()
        {
            var util = PhoneNumberUtil.GetInstance();
            return util.GetSupportedRegions().ToDictionary(region => region, region => "+" + util.GetCountryCodeForRegion(region));
        }

        /// <summary>
        /// The text of a resource embedded in the program (the MetaTrader bridge templates); empty
        /// when the program carries none of that name.
        /// </summary>
        public static string GetString(string name)
        {
            return MetatraderApi.MetaTraderManager.GetString(typeof(CountryHelper).Assembly, name);
        }
    }
}
