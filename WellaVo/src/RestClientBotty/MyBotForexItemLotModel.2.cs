/*
 * Bundles a LicenseModel with a ForexItemLotModel so both travel as one object.
 */
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class MyBotForexItemLotModel
    {
        public LicenseModel License { get; set; }
        public ForexItemLotModel ForexLotModel { get; set; }
    }
}
