/*
 * Holds a trial's day count, an email and a Receive string.
 */
namespace RestClientBotty
{
    public class TrialModel
    {
        public int Days { get; set; }
        public string Email { get; set; }
        public string Receive { get; set; }
    }
}
