/*
 * Holds a trial request made of a day count, an email and a Receive string. Days is an int with no
 * range check, so 0 or negative values are accepted.
 */
namespace RestClientBotty
{
    public class TrialModel
    {
        private int _Days;
        private string _Email;
        private string _Receive;
        public int Days
        {
            get { return _Days; }
            set { _Days = value; }
        }
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
        public string Receive
        {
            get { return _Receive; }
            set { _Receive = value; }
        }
    }
}
