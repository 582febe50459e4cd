using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace KNmPectrBD.Tests
{
    /// <summary>
    /// The application server stand-in, opened in-process on a free loopback port.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string Path = "KNmPectrWCF";
        public readonly string Address;
        ServiceHost host;

        public Server()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Address = "localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
        }

        public void Start()
        {
            host = AppServer.Program.Open(Address, Path);
        }

        public void Stop()
        {
            host.Abort();
        }

        /// <summary>
        /// A new component connected to this server, as a COM client would create it.
        /// </summary>
        public KNmPectr Connect()
        {
            KNmPectr component = new KNmPectr();
            ((IKNmPectr)component).Set_Appserver(Address, Path);
            return component;
        }

        public KNmPectr Login(string user)
        {
            KNmPectr component = Connect();
            object dataOut;
            string error;
            Assert.Equal(0, ((IKNmPectr)component).ProgramLogin(new object[] { user, "secret" }, out dataOut, out error));
            return component;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
