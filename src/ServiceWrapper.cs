using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel for the contract T to net.tcp://{server}:{port}/{name of T less its
    /// leading I}, e.g. net.tcp://localhost:8733/KBpMzModWCF for IKBpMzModWCF.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string port)
        {
            // A session binding, as the contract's SessionMode.Required asks.
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + ":" + port + "/" + typeof(T).Name.Substring(1)));
            Channel = factory.CreateChannel();
        }
    }
}
