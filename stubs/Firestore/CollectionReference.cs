// Stands in for the Google Cloud Firestore client (Google.Cloud.Firestore): a collection is a folder of JSON files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Google.Cloud.Firestore
{
    public sealed class CollectionReference
    {
        private readonly FirestoreDb _db;

        internal string Path { get; }

        internal string Folder => System.IO.Path.Combine(_db.Folder, Path.Replace('/', System.IO.Path.DirectorySeparatorChar));

        internal CollectionReference(FirestoreDb db, string path)
        {
            _db = db;
            Path = path;
        }

        public DocumentReference Document(string id)
        {
            return new DocumentReference(_db, this, id);
        }

        /// <summary>Adds a document with a new id.</summary>
        public async Task<DocumentReference> AddAsync(IDictionary<string, object> fields)
        {
            var document = Document(Guid.NewGuid().ToString("N").Substring(0, 20));
            await document.SetAsync(fields);
            return document;
        }

        /// <summary>
        /// Listens to the collection: the callback gets a first snapshot with every document as added, then one
        /// snapshot for each round of changes (documents added, rewritten or removed), one callback at a time.
        /// </summary>
        public FirestoreChangeListener Listen(Action<QuerySnapshot> callback)
        {
            return new FirestoreChangeListener(Folder, callback);
        }
    }
}
