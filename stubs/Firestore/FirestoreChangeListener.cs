// Stands in for the Google Cloud Firestore client (Google.Cloud.Firestore): a listener reads its collection's
// folder every few tenths of a second and hands the changes it finds to its callback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Google.Cloud.Firestore
{
    public sealed class FirestoreChangeListener
    {
        /// <summary>
        /// The real Firestore client receives changes pushed over a server stream. This stub
        /// instead rereads a local folder every 200 ms, so a change can be seen up to that long
        /// after it is written.
        /// </summary>
        private static readonly TimeSpan Interval = TimeSpan.FromMilliseconds(200);
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly Task _task;

        internal FirestoreChangeListener(string folder, Action<QuerySnapshot> callback)
        {
            _task = Task.Run(() => RunAsync(folder, callback, _stop.Token));
        }

        /// <summary>Stops the listener; a callback that threw has stopped it already and its exception comes out here.</summary>
        public async Task StopAsync()
        {
            _stop.Cancel();
            try
            {
                await _task;
            }
            catch (OperationCanceledException)
            {
            }
        }

        private static async Task RunAsync(string folder, Action<QuerySnapshot> callback, CancellationToken token)
        {
            var known = new Dictionary<string, DateTime>();
            var first = true;
            while (!token.IsCancellationRequested)
            {
                var changes = new List<DocumentChange>();
                var present = new HashSet<string>();
                var files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json") : Array.Empty<string>();
                foreach (var file in files.OrderBy(File.GetLastWriteTimeUtc).ThenBy(f => f, StringComparer.Ordinal))
                {
                    var id = Path.GetFileNameWithoutExtension(file);
                    present.Add(id);
                    var written = File.GetLastWriteTimeUtc(file);
                    if (known.TryGetValue(id, out var seen) && seen == written) continue;
                    DocumentSnapshot document;
                    try
                    {
                        document = DocumentSnapshot.Read(id, file);
                    }
                    catch (Exception e) when (e is IOException || e is System.Text.Json.JsonException)
                    {
                        // Still being written by someone else: read again next round.
                        continue;
                    }
                    changes.Add(new DocumentChange(known.ContainsKey(id) ? DocumentChange.Type.Modified : DocumentChange.Type.Added, document));
                    known[id] = written;
                }
                foreach (var id in known.Keys.Where(k => !present.Contains(k)).ToList())
                {
                    known.Remove(id);
                    changes.Add(new DocumentChange(DocumentChange.Type.Removed, new DocumentSnapshot(id, new Dictionary<string, object>())));
                }
                if (first || changes.Count > 0)
                {
                    first = false;
                    callback(new QuerySnapshot(changes));
                }
                await Task.Delay(Interval, token);
            }
        }
    }
}
