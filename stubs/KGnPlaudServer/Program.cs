// Stand-in for the application server: hosts ServidorKGnPlaud at the address ServiceWrapper builds.
using System;
using System.ServiceModel;
using System.Threading;
using KGnPlaudBD.ServiceReference;

namespace KGnPlaudServer
{
    public static class Program
    {
        /// <summary>
        /// Arguments: host and port. Runs until killed.
        /// </summary>
        public static void Main(string[] args)
        {
            var host = new ServiceHost(typeof(ServidorKGnPlaud));
            host.AddServiceEndpoint(typeof(IKGnPlaudWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + args[0] + ":" + args[1] + "/IKGnPlaudWCF");
            host.Open();
            Console.WriteLine("Escuchando en net.tcp://" + args[0] + ":" + args[1] + "/IKGnPlaudWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
