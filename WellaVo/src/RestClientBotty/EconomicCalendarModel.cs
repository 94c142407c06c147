/*
 * Holds one economic calendar event read from JSON, where each attribute gives the JSON key;
 * figures are nullable so that absent values stay null, and ToString renders the event as a
 * one-line summary.
 */
using Newtonsoft.Json;

namespace RestClientBotty
{
    public class EconomicCalendarModel
    {
        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("date")]
        public System.DateTime? Date { get; set; }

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
        /// Unlike the raw Impact string, this enum value is what ToString prints as the impact.
        /// </summary>
        public EconomicImpact EconomicImpact { get; set; }

        [JsonProperty("changePercentage")]
        public double? ChangePercentage { get; set; }

        [JsonProperty("unit")]
        public string Unit { get; set; }

        public override string ToString()
        {
            // Only the time of day of Date is shown, and any null Date or figure prints as empty
            // text.
            return $"Event: {Event}" +
            $", Country: {Country}" +
            $", Time:{Date?.TimeOfDay}" +
            $", Currency:  {Currency}" +
            $", Previous:  {Previous}" +
            $", Estimate:  {Estimate}" +
            $", Actual:  {Actual}" +
            $", Change:  {Change}" +
            $", Impact:  {EconomicImpact}" +
            $", Change Percentage:  {ChangePercentage}" +
            $", Unit: {Unit}";
        }
    }
}
