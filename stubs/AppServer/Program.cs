// Stand-in for the application server (not rebuilt): serves KBpRSaldService at
// net.tcp://127.0.0.1:PORT/KBpRSaldWCF (localhost only), PORT from the command line, until it is stopped.
namespace AppServer
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using KBpRSaldBD.ServiceReference;

    public static class Program
    {
        /// <summary>
        /// Opens the host on the loopback address; the caller closes it.
        /// </summary>
        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(KBpRSaldService));
            host.AddServiceEndpoint(typeof(IKBpRSaldWCF), new NetTcpBinding(), "net.tcp://127.0.0.1:" + port + "/KBpRSaldWCF");
            host.Open();
            Console.WriteLine("Servidor en " + host.Description.Endpoints[0].Address);
            return host;
        }

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
