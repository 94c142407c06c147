/*
 * Extends Result with a typed payload. FromResult sets it together with the success flag and
 * message.
 */
namespace WellaVo.Model
{
    public class TResult<T> : Result
    {
        public T Result { get; private set; }


        /// <summary>
        /// The success flag is taken as given, independent of whether result is null.
        /// </summary>
        public static TResult<T> FromResult(T result, bool success, string errorMessage = null) => new()
        {
            Success = success,
            Result = result,
            ErrorMessage = errorMessage,
        };
    }
}
