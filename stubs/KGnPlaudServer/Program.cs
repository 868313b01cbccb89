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
            AbrirServidor(args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the service at net.tcp://{pStHost}:{pStPuerto}/IKGnPlaudWCF.
        /// </summary>
        public static ServiceHost AbrirServidor(string pStHost, string pStPuerto)
        {
            string direccion = "net.tcp://" + pStHost + ":" + pStPuerto + "/IKGnPlaudWCF";
            var host = new ServiceHost(typeof(ServidorKGnPlaud));
            host.AddServiceEndpoint(typeof(IKGnPlaudWCF), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            Console.WriteLine("Escuchando en " + direccion);
            return host;
        }
    }
}
