// Stand-in for the application server: serves the IKNmPectrWCF contract over net.tcp.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KNmPectrBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Open(string hostPort, string path)
        {
            ServiceHost host = new ServiceHost(typeof(AppService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmPectrWCF),
                new NetTcpBinding(SecurityMode.None), "net.tcp://" + hostPort + "/" + path);
            MonoKnownTypes.Apply(endpoint.Contract);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            string hostPort = args.Length > 0 ? args[0] : "localhost:8523";
            string path = args.Length > 1 ? args[1] : "KNmPectrWCF";
            Open(hostPort, path);
            Console.WriteLine("Listening on net.tcp://" + hostPort + "/" + path);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
