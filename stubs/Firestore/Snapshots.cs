// Stands in for the Google Cloud Firestore client (Google.Cloud.Firestore): what a listener hands its callback.
using System.Collections.Generic;
using System.IO;

namespace Google.Cloud.Firestore
{
    public sealed class QuerySnapshot
    {
        public IReadOnlyList<DocumentChange> Changes { get; }

        internal QuerySnapshot(IReadOnlyList<DocumentChange> changes)
        {
            Changes = changes;
        }
    }

    public sealed class DocumentChange
    {
        public enum Type
        {
            Added,
            Removed,
            Modified
        }

        public Type ChangeType { get; }

        public DocumentSnapshot Document { get; }

        internal DocumentChange(Type changeType, DocumentSnapshot document)
        {
            ChangeType = changeType;
            Document = document;
        }
    }

    public sealed class DocumentSnapshot
    {
        private readonly Dictionary<string, object> _fields;

        public string Id { get; }

        internal DocumentSnapshot(string id, Dictionary<string, object> fields)
        {
            Id = id;
            _fields = fields;
        }

        internal static DocumentSnapshot Read(string id, string path)
        {
            return new DocumentSnapshot(id, Json.Read(File.ReadAllText(path)));
        }

        /// <summary>
        /// The fields: text as string, whole numbers as long, other numbers as double, maps as
        /// Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, {"timestampValue": "..."} as Timestamp.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>(_fields);
        }
    }
}
