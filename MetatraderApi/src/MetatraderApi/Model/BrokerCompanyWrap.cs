/*
 * Maps JSON broker data: a company holds its name and a "results" array of servers, each with a
 * "name" and an "access" string array. ToString returns the company or server name.
 */
using Newtonsoft.Json;

namespace MetatraderApi.Model;

public class BrokerCompanyWrap
{
    public BrokerCompanyWrap(BrokerServerWrap[] brokerServer, string companyName)
    {
        BrokerServer = brokerServer;
        CompanyName = companyName;
    }

    [JsonProperty("results")] public BrokerServerWrap[] BrokerServer;

    [JsonProperty("companyName")]
    public string CompanyName { get; set; }

    public override string ToString()
    {
        return CompanyName;
    }
}

public class BrokerServerWrap
{
    public BrokerServerWrap(string[] access, string server)
    {
        Access = access;
        Server = server;
    }

    /// <summary>
    /// Readonly, so access and name are fixed by the constructor once the object exists.
    /// </summary>
    [JsonProperty("access")] public readonly string[] Access;

    [JsonProperty("name")] public readonly string Server;

    public override string ToString()
    {
        return Server;
    }
}
