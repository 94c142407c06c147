/*
 * Turns broker company lists from three sources into one JSON shape whose "result" array pairs
 * each company name with its servers and their access lists. Every overload builds a new result
 * and projects each company, then each of its servers, into new wrap objects, with the access
 * lists turned into new arrays by ToArray.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MetatraderApi.Model;

public class BrokerCompanyWrapResult
{
    [JsonProperty("result")]
    public BrokerCompanyWrap[] Result { get; set; }

    /// <summary>
    /// A null list throws from Select, and an empty list gives an empty Result array rather than
    /// null.
    /// </summary>
    public static BrokerCompanyWrapResult FromBrokerCompany(
        IList<mtapi.mt5.Broker.Company> data)
    {
        BrokerCompanyWrapResult responseResult = new BrokerCompanyWrapResult();
        responseResult.Result = data.Select(company => new BrokerCompanyWrap(
            company.results.Select(server => new BrokerServerWrap(server.access.ToArray(), server.name))
                .ToArray(),
            company.company
        )).ToArray();
        return responseResult;
    }
    /// <summary>
    /// Rebuilds already wrapped companies into new wrap objects with new access arrays, so the
    /// result holds no wrap objects or arrays from the input.
    /// </summary>
    public static BrokerCompanyWrapResult FromBrokerCompany(
        IList<BrokerCompanyWrap> data)
    {
        BrokerCompanyWrapResult responseResult = new BrokerCompanyWrapResult();
        responseResult.Result = data.Select(company => new BrokerCompanyWrap(
            company.BrokerServer.Select(server => new BrokerServerWrap(server.Access.ToArray(), server.Server))
                .ToArray(),
            company.CompanyName
        )).ToArray();
        return responseResult;
    }
    public static BrokerCompanyWrapResult FromBrokerCompany(
        IList<TradingAPI.MT4Server.Broker.Company> data)
    {
        BrokerCompanyWrapResult responseResult = new BrokerCompanyWrapResult();
        responseResult.Result = data.Select(company => new BrokerCompanyWrap(
            company.results.Select(server => new BrokerServerWrap(server.access.ToArray(), server.name))
                .ToArray(),
            company.company
        )).ToArray();
        return responseResult;
    }
}
