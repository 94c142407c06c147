/*
 * Carries the outcome of one forex item operation: a success flag, the item, a message, and
 * whether a take-profit or stop-loss was not found. The static factories set each combination, and
 * ToString shows only the item.
 */
using RestClientBotty;
using System;

namespace WellaVo.Model
{
    public class ForexItemResult
    {
        public ForexItem Item { get; set; }

        public string Message { get; set; }

        public bool Success { get; set; }

        public bool TpOrSlNotFound { get; set; }

        /// <summary>
        /// Leaves Item null. Callers that need the item alongside a missing TP/SL use
        /// FromErrorTpOrSlNotFound instead.
        /// </summary>
        public static ForexItemResult FromError(string message, bool tpOrSlNotFound = false) => new()
        {
            Success = false,
            Message = message,
            TpOrSlNotFound = tpOrSlNotFound
        };

        public static ForexItemResult FromErrorTpOrSlNotFound(string message, ForexItem forexItem) => new()
        {
            Success = false,
            Message = message,
            TpOrSlNotFound = true,
            Item = forexItem
        };

        /// <summary>
        /// Message is filled from ex.StackTrace, and TpOrSlNotFound stays false.
        /// </summary>
        public static ForexItemResult FromException(Exception ex) => FromError(ex.StackTrace, false);

        public static ForexItemResult FromSuccess(ForexItem Item) => new()
        {
            Success = true,
            Item = Item
        };


        /// <summary>
        /// Returns an empty string when Item is null, so error results built without an item print
        /// as blank.
        /// </summary>
        public override string ToString() => Item?.ToString() ?? string.Empty;
    }
}
