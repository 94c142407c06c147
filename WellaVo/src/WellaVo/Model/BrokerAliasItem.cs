/*
 * Pairs a pair string with an alias and two flags, all settable later.
 */
namespace WellaVo.Model;

public class BrokerAliasItem
{
    /// <summary>
    /// Left out, the flags mean not system-generated and existing.
    /// </summary>
    public BrokerAliasItem(string pair, string alias, bool generatedBySystem = false, bool exist = true)
    {
        Pair = pair;
        Alias = alias;
        GeneratedBySystem = generatedBySystem;
        Exist = exist;
    }

    public string Alias { get; set; }

    public string Pair { get; set; }

    public bool GeneratedBySystem { get; set; }

    public bool Exist { get; set; }
}
