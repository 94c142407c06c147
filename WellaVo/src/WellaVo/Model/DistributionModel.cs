using WellaVo.Utils;

namespace WellaVo.Model
{
    /// <summary>
    /// Where this copy of the program comes from; SupportLink is the page "contact support" opens.
    /// </summary>
    public class DistributionModel
    {
        public string SupportLink { get; set; } = Const.CHANNEL;
    }
}
