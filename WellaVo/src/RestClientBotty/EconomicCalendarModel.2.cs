/*
 * Maps one economic calendar entry from JSON using Newtonsoft property names, and formats it as a
 * labelled multi-line text block.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace RestClientBotty
{
    public class EconomicCalendarModel
    {
        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("date")]
        public DateTime? Date { get; set; }

        [JsonProperty("event")]
        public string Event { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("previous")]
        public double? Previous { get; set; }

        [JsonProperty("estimate")]
        public double? Estimate { get; set; }

        [JsonProperty("actual")]
        public double? Actual { get; set; }

        [JsonProperty("change")]
        public double? Change { get; set; }

        [JsonProperty("impact")]
        public string Impact { get; set; }

        /// <summary>
        /// Has no JsonProperty, so it is not filled from the "impact" key, which goes to Impact.
        /// ToString prints this property, not Impact.
        /// </summary>
        public EconomicImpact EconomicImpact { get; set; }

        [JsonProperty("changePercentage")]
        public double? ChangePercentage { get; set; }

        [JsonProperty("unit")]
        public string Unit { get; set; }


        /// <summary>
        /// Null nullable values print as empty text after their label. Numbers are formatted with
        /// the current culture, so decimal separators can vary by machine.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine($"Event: {Event}");
            sb.AppendLine($"Country: {Country}");
            // Only the time of day is printed and the date part is dropped. A null Date leaves the
            // value empty.
            sb.AppendLine($"Time: {Date?.TimeOfDay}");
            sb.AppendLine($"Currency: {Currency}");
            sb.AppendLine($"Previous: {Previous}");
            sb.AppendLine($"Estimate: {Estimate}");
            sb.AppendLine($"Actual: {Actual}");
            sb.AppendLine($"Change: {Change}");
            sb.AppendLine($"Impact: {EconomicImpact}");
            sb.AppendLine($"Change %: {ChangePercentage}");
            // Append rather than AppendLine, so the result has no trailing newline.
            sb.Append($"Unit: {Unit}");
            return sb.ToString();
        }
    }
}
