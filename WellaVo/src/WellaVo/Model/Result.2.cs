/*
 * Reports success or an error message with no payload. The three static factories set Success and,
 * for failures, ErrorMessage.
 */
using System;
using System.Diagnostics;

namespace WellaVo.Model
{
   public class Result
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _errorMessage;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _success;

		public string ErrorMessage
		{
			get => _errorMessage;
			set => _errorMessage = value;
		}

		public bool Success
		{
			get => _success;
			set => _success = value;
		}

		public static Result FromErrorMessage(string message)
        {
			Result result = new();
			result.Success = false;
			result.ErrorMessage = message;
			return result;
        }

		/// <summary>
		/// Takes only ex.Message, so the stack trace and any inner exceptions are dropped.
		/// </summary>
		public static Result FromException(Exception ex)
		{
			return new Result
			{
				Success = false,
				ErrorMessage = ex.Message
			};
		}

		/// <summary>
		/// ErrorMessage stays null on success.
		/// </summary>
		public static Result FromSucces()
        {
			Result result = new();
			result.Success = true;
			return result;
        }
	}
}
