/*
 * Three impact levels for an economic event, from Low at zero to High at two.
 */
namespace RestClientBotty
{
    public enum EconomicImpact
    {
        Low, Medium, High
    }
}
