/*
 * Subscription plans with explicit values; the numbers have gaps, so they are not consecutive.
 */
namespace RestClientBotty
{
    public enum SubscriptionType
    {
        Monthly = 0, Annual = 1,
        Monthly_3 = 3, Monthly_6 = 6,
        Premium = 10, BrimeVel = 11, MyBot_1Year = 12, MyBot_1Month = 13, Forwarder = 14, DalnoVel = 15
    }
}
