namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Builds the channel to the service named valueB on the server valueA ("host:port"). The
    /// contract requires a session, so the binding is net.tcp.
    /// </summary>
    public class ServiceWrapper<T> where T : class
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
