/*
 * Maps broker company listings, each with its servers and their access strings, into a three-level
 * tree for JSON output: a BrokerCompanyWrapResult holds companies, and each BrokerCompanyWrap
 * holds BrokerServerWrap entries. The three FromBrokerCompany overloads take two different source
 * Company types or existing wrappers, and build every level with new arrays in input order. A null
 * input list or a null nested list makes the LINQ Select calls throw ArgumentNullException.
 */
using mtapi.mt5.Broker;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;


namespace MetatraderApi.Model
{
    public class BrokerCompanyWrap
    {

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CompanyName;

        [JsonProperty(PropertyName = "companyName")]
        public string CompanyName
        {
            [CompilerGenerated]
            get
            {
                return this._CompanyName;
            }
            [CompilerGenerated]
            set
            {
                this._CompanyName = value;
            }
        }

        /// <summary>
        /// Public field, so Json.NET writes it under "results" next to "companyName"; each entry
        /// serializes as its name plus its access list.
        /// </summary>
        [JsonProperty(PropertyName = "results")]
        public BrokerServerWrap[] BrokerServer;

        public BrokerCompanyWrap(BrokerServerWrap[] brokerServer,string companyName)
        {
            CompanyName = companyName;
            BrokerServer = brokerServer;
        }

        /// <summary>
        /// Returns the company name, or null if none was set.
        /// </summary>
        public override string ToString()
        {
            string companyName;
            companyName = CompanyName;
         
            return companyName;
        }

    }

    public class BrokerServerWrap
    {

        /// <summary>
        /// Server name, written as "name"; it is readonly, so only the constructor sets it.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public readonly string Server;

        [JsonProperty(PropertyName = "access")]
        public readonly string[] Access;

        public BrokerServerWrap(string[] access, string server)
        {
            Server = server;
            Access = access;
        }
        public override string ToString()
        {
            string str;
            str = Server;

            return str;
        }
    }

    public class BrokerCompanyWrapResult
    {

        [CompilerGenerated]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BrokerCompanyWrap[] _value;

        /// <summary>
        /// Filled by the FromBrokerCompany factories and serialized under "result".
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public BrokerCompanyWrap[] Result
        {
            [CompilerGenerated]
            get
            {
                return this._value;
            }
            [CompilerGenerated]
            set
            {
                this._value = value;
            }
        }



     


        public static BrokerCompanyWrapResult FromBrokerCompany(IList<Company> data)
        {
            BrokerCompanyWrapResult brokerCompanyWrapResult = new BrokerCompanyWrapResult();
            // Example: one company with servers A (access x, y) and B (access z) gives one
            // BrokerCompanyWrap whose array is [A, B], with A's access as [x, y]; an empty list
            // gives an empty Result array, not null.
            BrokerCompanyWrap[] array = Enumerable.ToArray<BrokerCompanyWrap>(Enumerable.Select<Company, BrokerCompanyWrap>(data, (Company company) => new BrokerCompanyWrap(Enumerable.ToArray<BrokerServerWrap>(Enumerable.Select<Result, BrokerServerWrap>(company.results, (Result result) => new BrokerServerWrap(Enumerable.ToArray<string>(result.access),result.name))), company.company)));
            brokerCompanyWrapResult.Result = array;
            return brokerCompanyWrapResult;
        }

        public static BrokerCompanyWrapResult FromBrokerCompany(IList<BrokerCompanyWrap> data)
        {
            BrokerCompanyWrapResult brokerCompanyWrapResult = new BrokerCompanyWrapResult();
            // Rebuilds each wrapper with new server and access arrays, so changing the returned
            // arrays leaves the input arrays untouched; the strings themselves are shared.
            BrokerCompanyWrap[] array = Enumerable.ToArray<BrokerCompanyWrap>(Enumerable.Select<BrokerCompanyWrap, BrokerCompanyWrap>(data, (BrokerCompanyWrap wrap) => new BrokerCompanyWrap(Enumerable.ToArray<BrokerServerWrap>(Enumerable.Select<BrokerServerWrap,BrokerServerWrap>(wrap.BrokerServer, (BrokerServerWrap server) => new BrokerServerWrap(Enumerable.ToArray<string>(server.Access), server.Server))), wrap.CompanyName)));
            brokerCompanyWrapResult.Result = array;
            return brokerCompanyWrapResult;
        }

        public static BrokerCompanyWrapResult FromBrokerCompany(IList<TradingAPI.MT4Server.Broker.Company> data)
        {
           
 
                BrokerCompanyWrapResult brokerCompanyWrapResult = new BrokerCompanyWrapResult();
                // Same mapping as the first overload, reading company, results, name and access
                // from the other namespace's Company and Result types.
                BrokerCompanyWrap[] array = Enumerable.ToArray<BrokerCompanyWrap>(Enumerable.Select<TradingAPI.MT4Server.Broker.Company, BrokerCompanyWrap>(data, (TradingAPI.MT4Server.Broker.Company company) => new BrokerCompanyWrap(Enumerable.ToArray<BrokerServerWrap>(Enumerable.Select<TradingAPI.MT4Server.Broker.Result, BrokerServerWrap>(company.results, (TradingAPI.MT4Server.Broker.Result result) => new BrokerServerWrap(Enumerable.ToArray<string>(result.access), result.name))), company.company)));
                brokerCompanyWrapResult.Result = array;
                return brokerCompanyWrapResult;
        }
    }

  
}
