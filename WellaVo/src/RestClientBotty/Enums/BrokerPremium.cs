/*
 * Broker names with premium status; their values follow declaration order from zero.
 */
namespace RestClientBotty.Enums
{
    public enum BrokerPremium
    {
        BDSwiss, VantageFX, Axitrader, AdmiralMarkets, FXCM, PUPrime
    }
}
