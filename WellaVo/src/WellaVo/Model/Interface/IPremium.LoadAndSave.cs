/*
 * Contracts for loading premium state and for saving, with LoadPremium declared on the partial
 * IPremium interface.
 */
namespace WellaVo.Model.Interface
{
    public partial interface IPremium
    {
        void LoadPremium();
    }

    public interface ISave
    {
        void Save();
    }

}
