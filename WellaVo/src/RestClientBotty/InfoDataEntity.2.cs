/*
 * Adds a typed Data payload and an optional LicenseDate to SaveInfoEntity. The base parameterless
 * constructor runs first, so every overload starts from Result.Success with an empty ErrorMessage.
 */
using System;

namespace RestClientBotty
{
    public class InfoDataEntity<T> : SaveInfoEntity
    {
        public InfoDataEntity() { }

        /// <summary>
        /// Giving only data implies success.
        /// </summary>
        public InfoDataEntity(T data) : this(data, Result.Success) { }

        public InfoDataEntity(Result result)
        {
            Result = result;
        }

        public InfoDataEntity(T data, Result result)
        {
            Data = data;
            Result = result;
        }

        public InfoDataEntity(Result result, string errorMessage)
        {
            Result = result;
            ErrorMessage = errorMessage;
        }

        public T Data { get; set; }
        public DateTime? LicenseDate { get; set; }
    }
}
