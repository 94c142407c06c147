// Stands in for the Google Cloud Firestore client (Google.Cloud.Firestore): a document is a JSON file.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Google.Cloud.Firestore
{
    public sealed class DocumentReference
    {
        private readonly FirestoreDb _db;
        private readonly CollectionReference _parent;

        public string Id { get; }

        internal string FilePath => Path.Combine(_parent.Folder, Id + ".json");

        internal DocumentReference(FirestoreDb db, CollectionReference parent, string id)
        {
            _db = db;
            _parent = parent;
            Id = id;
        }

        /// <summary>A collection under this document.</summary>
        public CollectionReference Collection(string path)
        {
            return new CollectionReference(_db, _parent.Path + "/" + Id + "/" + path.Trim('/'));
        }

        /// <summary>Writes the document; with SetOptions.MergeAll the fields are merged into the stored ones.</summary>
        public Task SetAsync(IDictionary<string, object> fields, SetOptions options = null)
        {
            var data = new Dictionary<string, object>();
            if (options == SetOptions.MergeAll && File.Exists(FilePath))
            {
                data = DocumentSnapshot.Read(Id, FilePath).ToDictionary();
            }
            foreach (var field in fields) data[field.Key] = field.Value;
            Directory.CreateDirectory(_parent.Folder);
            // Written aside, then moved in, so that a listener never reads half a document.
            var temp = FilePath + "." + System.Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temp, Json.Write(data));
            File.Move(temp, FilePath, true);
            return Task.CompletedTask;
        }
    }

    public sealed class SetOptions
    {
        public static SetOptions MergeAll { get; } = new SetOptions();

        private SetOptions()
        {
        }
    }
}
