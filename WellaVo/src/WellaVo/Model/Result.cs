/*
 * Reports whether an operation succeeded, plus an error message on failure. The static factories
 * build each case.
 */
using System;

namespace WellaVo.Model
{
    public class Result
    {
        public string ErrorMessage { get; set; }

        public bool Success { get; set; }

        public static Result FromErrorMessage(string message) => new()
        {
            Success = false,
            ErrorMessage = message,
        };


        /// <summary>
        /// Keeps only ex.Message, so the exception type and stack trace are dropped.
        /// </summary>
        public static Result FromException(Exception ex) => new()
        {
            Success = false,
            ErrorMessage = ex.Message,
        };


        public static Result FromSucces() => new()
        {
            Success = true,
        };

    }
}
