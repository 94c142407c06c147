/*
 * Pairs a License string with an Owner string as a simple data holder.
 */
using System.Diagnostics.CodeAnalysis;

namespace RestClientBotty
{
    public class GeneratorItemModel
    {
        public string License { get; set; }
        public string Owner { get; set; } 
    }
}
