/*
 * Extends Result with a typed payload that only code inside this class, such as FromResult, can
 * set.
 */
namespace WellaVo.Model;

public class TResult<T> : Result
{
    public TResult()
    {
    }

    public T? Result { get; private set; }

    public static TResult<T> FromResult(T? result, bool success, string? errorMessage = null)
    {
        var r = new TResult<T>
        {
            Success = success,
            Result = result,
            ErrorMessage = errorMessage
        };

        return r;
    }
}
