using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace KNmAcArbBD.Tests
{
    /// <summary>
    /// Hosts the stand-in application server in-process on a free loopback port and keeps the
    /// lines it prints, one per call. Restart drops every open session.
    /// </summary>
    public class AppServerHost : IDisposable
    {
        public readonly string Port;
        public readonly StringWriter Calls = new StringWriter();
        private ServiceHost host;

        public AppServerHost()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Console.SetOut(Calls);
            host = AppServer.Program.Start("localhost", Port);
        }

        public void Restart()
        {
            host.Abort();
            host = AppServer.Program.Start("localhost", Port);
        }

        /// <summary>
        /// A new client whose Set_Appserver points at this host, not yet logged in.
        /// </summary>
        public KNmAcArb Connect()
        {
            KNmAcArb client = new KNmAcArb();
            client.Set_Appserver("localhost", Port);
            return client;
        }

        /// <summary>
        /// A new client, connected and logged in as user.
        /// </summary>
        public KNmAcArb Client(string user)
        {
            KNmAcArb client = Connect();
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { user }, out dataOut, out error));
            return client;
        }

        public void Dispose()
        {
            host.Abort();
        }
    }
}
