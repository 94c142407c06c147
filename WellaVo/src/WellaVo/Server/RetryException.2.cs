/*
 * An exception with only a parameterless constructor, so handlers distinguish it by type alone.
 */
using System;

namespace WellaVo.Server
{
    public class RetryException : Exception
    {
        public RetryException() { }
    }
}
