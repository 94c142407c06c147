/*
 * Account initialization waits for an in-progress connection attempt to finish, and completes at
 * once when none is underway.
 */
using Google.Protobuf;
using MetatraderApi.Model;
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
        private async Task InitializeAccountAsync()
        {
            if (isConnecting)
            {
                // Waits on the task that the connection attempt shares.
                await connectionTask.Task;
            }
        }
    }
}
