/*
 * States that a MetaTrader client connection reports through its connection-state event.
 */
namespace WellaVo.Model.MetaTrader.Event
{
    public enum MetatraderConnectionState
    {
        Connected,
        Connecting,
        Disconnected,
        Failed
    }
}
