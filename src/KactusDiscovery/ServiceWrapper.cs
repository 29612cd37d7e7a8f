namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Builds the channel to the named service on server ("host:port"). The
    /// contract requires a session, so the binding is net.tcp.
    /// </summary>
    public class ServiceWrapper<T> where T : class
    {
        public ServiceWrapper(string server, string service)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + server + "/" + service));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
