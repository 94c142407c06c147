/*
 * Declares RetryException, with no members beyond those inherited from Exception.
 */
namespace WellaVo.Server;

public class RetryException : Exception
{
}
