/*
 * Carries the outcome of an operation on a ForexItem: a success flag, an optional message, the
 * item, and a TpOrSlNotFound flag. The static factories build each of these shapes so callers
 * don't set the fields by hand.
 */
using System.Diagnostics;

namespace WellaVo.Model
{
    public class ForexItemResult
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ForexItem _item;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _success;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _message;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _TpOrSlNotFound;

		public ForexItem Item
		{
			get => _item;
			set => _item = value;
		}

		public string Message
		{
			get => _message;
			set => _message = value;
		}

		public bool Success
		{
			get => _success;
			set => _success = value;
		}

		public bool TpOrSlNotFound
		{
			get => _TpOrSlNotFound;
			set => _TpOrSlNotFound = value;
		}

		/// <summary>
		/// Builds a failure with no Item. tpOrSlNotFound defaults to false, so a plain error leaves
		/// the flag clear.
		/// </summary>
		public static ForexItemResult FromError(string message, bool tpOrSlNotFound = false)
		{
			return new ForexItemResult
			{
				Success = false,
				Message = message,
				TpOrSlNotFound = tpOrSlNotFound
			};
		}

		/// <summary>
		/// Unlike FromError, this keeps the ForexItem alongside the set TpOrSlNotFound flag.
		/// </summary>
		public static ForexItemResult FromErrorTpOrSlNotFound(string message, ForexItem forexItem)
		{
			return new ForexItemResult
			{
				Success = false,
				Message = message,
				TpOrSlNotFound = true,
				Item = forexItem
			};
		}

		/// <summary>
		/// Uses the exception's stack trace as Message, not its text; Result.FromException takes
		/// ex.Message instead.
		/// </summary>
		public static ForexItemResult FromException(System.Exception ex)
		{
			return FromError(ex.StackTrace);
		}

		public static ForexItemResult FromSuccess(ForexItem Item)
		{
			return new ForexItemResult
			{
				Success = true,
				Item = Item
			};
		}

		/// <summary>
		/// Returns an empty string when Item is null, as it is in every FromError result.
		/// </summary>
		public override string ToString()
		{
			return Item?.ToString() ?? string.Empty;
		}
	}
}
