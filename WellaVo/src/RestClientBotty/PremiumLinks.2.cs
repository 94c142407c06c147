/*
 * Groups a string array of Links with two RatingPremium arrays, GlobalRating and UserRating.
 */
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class PremiumLinks
    {
        public string[] Links { get; set; } 
        public RatingPremium[] GlobalRating { get; set; } 
        public RatingPremium[] UserRating { get; set; } 
    }
}
