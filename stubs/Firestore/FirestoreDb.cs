// Stands in for the Google Cloud Firestore client (Google.Cloud.Firestore): a database whose documents are
// JSON files, one file <document id>.json a document, in a folder per collection path. The database folder is
// named by the environment variable FIRESTORE_FOLDER (else "Firestore" in the temp folder). No credential is read.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Google.Cloud.Firestore
{
    public sealed class FirestoreDb
    {
        /// <summary>The setting that names the database folder.</summary>
        public const string FolderVariable = "FIRESTORE_FOLDER";

        internal string Folder { get; }

        private FirestoreDb(string folder)
        {
            Folder = folder;
        }

        /// <summary>Opens the database in the folder the setting names; the project and the client are not used.</summary>
        public static Task<FirestoreDb> CreateAsync(string projectId = null, object client = null)
        {
            var folder = Environment.GetEnvironmentVariable(FolderVariable);
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "Firestore");
            Directory.CreateDirectory(folder);
            return Task.FromResult(new FirestoreDb(folder));
        }

        /// <summary>A collection by its path ("Gold", "/id_Detailed_Message/", "Users/name/Messages").</summary>
        public CollectionReference Collection(string path)
        {
            return new CollectionReference(this, path.Trim('/'));
        }
    }
}
