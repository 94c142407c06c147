using Google.Protobuf;
using MetatraderApi.Model;
using protobuf;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection.Emit;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;

namespace MetatraderApi
{
    public partial class CTraderClient : IMetaTraderClient
    {
        private async Task<SymbolModel[]> GetSymbolModelsAsync(ProtoOAAsset[] protoOAAssets, ProtoOALightSymbol[] protoOALightSymbols)
        {
            var context = new SymbolLoadContext();
            context.Assets = protoOAAssets;
            var symbols = await GetSymbolsByIdsAsync(protoOALightSymbols.Select(x => x.symbolId).ToArray());
            context.Symbols = symbols;
            // Only light symbols that pass HasSymbolForLightSymbol are kept, so the result can be
            // shorter than the input.
            return protoOALightSymbols.Where(context.HasSymbolForLightSymbol).Select(context.FindSymbolModel).ToArray();
        }

        private async Task WaitForConnectionAsync()
        {
            // Returns at once when no attempt is running; otherwise finishes when connectionTask
            // does.
            if (isConnecting)
            {
                await connectionTask.Task;
            }
        }
    }
}
