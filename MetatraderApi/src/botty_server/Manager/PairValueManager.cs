/*
 * Fetches a value for a quote/base symbol pair through a settable delegate, falling back to zero.
 */
using System;
using System.Threading.Tasks;
using MetatraderApi.Model;

namespace botty_server.Manager
{
    public static class PairValueManager
    {
        public static Func<string, string, Task<decimal>> Resolver { get; set; }

        public static async Task<decimal> GetPairValueAsync(string quoteSymbol, string baseSymbol)
        {
            if (Resolver == null)
                return 0;
            try
            {
                return await Resolver(quoteSymbol, baseSymbol);
            }
            catch
            {
                // Failures, including faulted awaited tasks, yield zero, which callers cannot tell
                // apart from a real zero.
                return 0;
            }
        }
    }
}
