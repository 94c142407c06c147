/*
 * Gives result entities defaults of Result.Success and an empty ErrorMessage. Each overload chains
 * to the parameterless constructor, then overwrites only the fields it takes.
 */
using System;
using System.Text.Json.Serialization;

namespace RestClientBotty
{
    [Serializable]
    public class SaveInfoEntity : BaseResultEntity
    {
        public SaveInfoEntity()
        {
            ErrorMessage = string.Empty;
            Result = Result.Success;
        }

        /// <summary>
        /// Sets only the message. Result stays Success.
        /// </summary>
        public SaveInfoEntity(string errorMessage) : this()
        {
            Result = Result.Success;
            ErrorMessage = errorMessage;
        }

        public SaveInfoEntity(Result result) : this()
        {
            Result = result;
        }

        public SaveInfoEntity(Result result, string errorMessage) : this()
        {
            Result = result;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Exists may be null, meaning unknown.
        /// </summary>
        public SaveInfoEntity(Result result, bool? exists) : this()
        {
            Result = result;
            Exists = exists;
        }
    }
}
