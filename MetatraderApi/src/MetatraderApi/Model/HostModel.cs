/*
 * Holds a host name and port, both settable after construction.
 */
namespace MetatraderApi.Model;

public class HostModel
{
    public HostModel(string host, int port)
    {
        Host = host;
        Port = port;
    }

    public string Host { get; set; }

    public int Port { get; set; }
}
