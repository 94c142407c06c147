/*
 * Extends BottyUpdateModel with two extra link strings, LinkLDS and LinkItalia.
 */
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class TelverexUpdateModel : BottyUpdateModel
    {
        public string LinkLDS { get; set; } 
        public string LinkItalia { get; set; } 
    }
}
