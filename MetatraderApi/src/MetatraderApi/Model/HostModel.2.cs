/*
 * Pairs a host string with a port number; the constructor sets both, and the public properties let
 * them change later.
 */
using System.Runtime.CompilerServices;


namespace MetatraderApi.Model
{
    public class HostModel
    {
        string _Host;

        int _Port;

        public string Host
        {
            get
            {
                return _Host;
            }
            set
            {
                _Host = value;
            }
        }

        public int Port
        {           
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }

        /// <summary>
        /// Stores both values unchanged through the property setters.
        /// </summary>
        public HostModel(string host, int port)
        {
            Host = host;
            Port = port;
        }
    }
}
