/*
 * Holds two independent flags, Asked and Accepted, with no logic linking them.
 */
namespace RestClientBotty
{
    public class EULAModel
    {
        public bool Asked { get; set; }
        public bool Accepted { get; set; }
    }
}
