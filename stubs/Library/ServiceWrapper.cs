// Stand-in for the service-discovery wrapper of the application server's maker. It does no
// discovery: it opens a channel to net.tcp://{valueA}/{valueB}, where valueA is the application
// server's host:port and valueB is the service's path.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            MonoKnownTypes.Apply(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }
}
