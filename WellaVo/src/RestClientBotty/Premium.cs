/*
 * Associates a link string with a 64-bit channel identifier, which defaults to 0 until set.
 */
namespace RestClientBotty
{
    public class Premium
    {
        private string _Link;
        private long _ChannelID;
        public string Link
        {
            get { return _Link; }
            set { _Link = value; }
        }
        public long ChannelID
        {
            get { return _ChannelID; }
            set { _ChannelID = value; }
        }
    }
    
}
