using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnPlaudBD;
using KGnPlaudServer;
using Xunit;

namespace KGnPlaudBD.Tests
{
    /// <summary>
    /// Drives KGnPlaud as its COM client does, against the stand-in server hosted in-process.
    /// </summary>
    public class KGnPlaudTests : IDisposable
    {
        private readonly int g_puerto;
        private ServiceHost g_host;

        public KGnPlaudTests()
        {
            // Binding port 0 lets the system pick a free port. The listener is stopped at once so
            // the service host can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            g_puerto = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            g_host = Program.AbrirServidor("127.0.0.1", g_puerto.ToString());
        }

        public void Dispose()
        {
            g_host.Abort();
        }

        /// <summary>
        /// The server drops every session: its host is closed and a new one opened on the same port.
        /// </summary>
        private void ReiniciarServidor()
        {
            // Clients made before this keep their old channels, whose sessions no longer exist on
            // the new host.
            g_host.Close();
            g_host = Program.AbrirServidor("127.0.0.1", g_puerto.ToString());
        }

        private KGnPlaud Conectar(string pStUsuario, out int pReturn, out object pDataOUT, out string pStError)
        {
            var kgnPlaud = new KGnPlaud();
            kgnPlaud.Set_Appserver("127.0.0.1", g_puerto.ToString());
            pReturn = kgnPlaud.ProgramLogin(new object[] { pStUsuario }, out pDataOUT, out pStError);
            return kgnPlaud;
        }

        private KGnPlaud Conectar()
        {
            int iReturn;
            object pDataOUT;
            string pStError;
            // A non-empty user, so the login succeeds and later calls pass the server's session
            // check.
            return Conectar("ana", out iReturn, out pDataOUT, out pStError);
        }

        [Fact]
        public void ProgramLogin_DevuelveCeroConUsuarioYUnoSinEl()
        {
            int iReturn;
            object pDataOUT;
            string pStError;
            Conectar("ana", out iReturn, out pDataOUT, out pStError).Dispose();
            Assert.Equal(0, iReturn);
            Assert.Equal(new object[] { "ana" }, (object[])pDataOUT);
            Assert.Equal("", pStError);

            // An empty user name fails the login as a return of 1 with an error text, not as an
            // exception.
            Conectar("", out iReturn, out pDataOUT, out pStError).Dispose();
            Assert.Equal(1, iReturn);
            Assert.Contains("Login fallido", pStError);
        }

        [Fact]
        public void LlamadasDelServicio_DevuelvenLoQueCalculaElServidor()
        {
            using (var kgnPlaud = Conectar())
            {
                object pDataOUT;
                // The server echoes what it received and returns its length. These asserts
                // therefore expect DBNull.Value to arrive as a one-item array holding an empty
                // string.
                Assert.Equal(1, kgnPlaud.Generic(DBNull.Value, out pDataOUT));
                Assert.Equal(new object[] { "" }, (object[])pDataOUT);

                DateTime antes = DateTime.Now;
                DateTime fecha = kgnPlaud.BuscarFechaServidor();
                // Server and test read the same machine clock. The second of slack on each side
                // covers the round trip.
                Assert.InRange(fecha, antes.AddSeconds(-1), DateTime.Now.AddSeconds(1));

                kgnPlaud.BuscarPathProgramaArreglo(new object[] { "NOM", 7 }, "p", "A", "ana", out pDataOUT);
                Assert.Equal(new object[] { "NOM", 7 }, (object[])pDataOUT);
                Assert.Equal(3, kgnPlaud.GenerarRMT(new object[] { 1, 2, 3 }));
                kgnPlaud.AsignaEmpresa(new object[] { "E01" });
                kgnPlaud.ActualizarSalidas("NOM");
            }
        }

        [Fact]
        public void EjecutarSQL_DevuelveLosDatosSinError()
        {
            using (var kgnPlaud = Conectar())
            {
                object pDataOUT;
                string pStError;
                Assert.Equal(2, kgnPlaud.EjecutarSQL(new object[] { "SELECT 1", 5 }, out pDataOUT, out pStError));
                Assert.Equal(new object[] { "SELECT 1", 5 }, (object[])pDataOUT);
                Assert.Equal("", pStError);
            }
        }

        [Fact]
        public void LlamadasDeProveedor_LlevanYTraenSusArgumentos()
        {
            using (var kgnPlaud = Conectar())
            {
                // Provider calls are made through the Midas.IAppServer interface, as a Midas
                // client would see KGnPlaud.
                Midas.IAppServer appServer = kgnPlaud;
                byte[] delta = { 1, 2, 3 };
                object OwnerData = null;
                int ErrorCount;
                // The server stores the delta under the provider name and returns null. The test
                // expects that null to come back as DBNull.Value.
                Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("dspPrueba", delta, 0, out ErrorCount, ref OwnerData));
                Assert.Equal(0, ErrorCount);

                object Params = DBNull.Value;
                int RecsOut;
                // Reads back the delta just stored, so RecsOut is 1. Params goes in as
                // DBNull.Value, and the test expects an empty string back.
                Assert.Equal(delta, appServer.AS_GetRecords("dspPrueba", -1, out RecsOut, 0, null, ref Params, ref OwnerData));
                Assert.Equal(1, RecsOut);
                Assert.Equal("", Params);

                // The names arrive as one comma-joined string. The store is static and shared by
                // every test in the process, so other providers may be listed too, and only
                // membership is checked.
                Assert.Contains("dspPrueba", ((string)appServer.AS_GetProviderNames()).Split(','));
                Assert.Equal(2, appServer.AS_DataRequest("dspPrueba", new object[] { "a", "b" }));
                OwnerData = "dueño";
                Assert.Equal("dueño", appServer.AS_GetParams("dspPrueba", ref OwnerData));
                Assert.Equal(delta, appServer.AS_RowRequest("dspPrueba", delta, 1, ref OwnerData));
                Params = null;
                appServer.AS_Execute("dspPrueba", "DELETE FROM T", ref Params, ref OwnerData);
                // The server writes the command text into Params, so this checks that a ref
                // argument carries the server's value back.
                Assert.Equal("DELETE FROM T", Params);
            }
        }

        [Fact]
        public void Reconexion_RepiteElLoginEnElCanalNuevo()
        {
            using (var kgnPlaud = Conectar())
            {
                object pDataOUT;
                string pStError;
                object Params = null;
                object OwnerData = null;
                // Mono reports the dropped session as a timeout, as it does an answer lost after the
                // server ran the call: a write is not sent again, and the next call finds the
                // channel rebuilt and logged in.
                ReiniciarServidor();
                var sql = Assert.Throws<COMException>(() => kgnPlaud.EjecutarSQL(new object[] { "SELECT 1" }, out pDataOUT, out pStError));
                Assert.Contains("El tiempo de inactividad ha sido superado", sql.Message);
                // The second try returns 1 for the one item sent, which shows the new channel has
                // already passed the login check.
                Assert.Equal(1, kgnPlaud.EjecutarSQL(new object[] { "SELECT 1" }, out pDataOUT, out pStError));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])pDataOUT);

                ReiniciarServidor();
                int ErrorCount;
                // A write made right after a restart fails too.
                Assert.Throws<COMException>(() => kgnPlaud.AS_ApplyUpdates("dspReconexion", new byte[] { 1 }, 0, out ErrorCount, ref OwnerData));

                ReiniciarServidor();
                int RecsOut;
                // This read raises no exception after the restart. RecsOut 0 shows that the failed
                // AS_ApplyUpdates never stored dspReconexion.
                kgnPlaud.AS_GetRecords("dspReconexion", -1, out RecsOut, 0, "", ref Params, ref OwnerData);
                Assert.Equal(0, RecsOut);

                ReiniciarServidor();
                var generic = Assert.Throws<COMException>(() => kgnPlaud.Generic(DBNull.Value, out pDataOUT));
                Assert.Contains("El tiempo de inactividad ha sido superado", generic.Message);
                Assert.Throws<COMException>(() => kgnPlaud.AS_Execute("dspPrueba", "X", ref Params, ref OwnerData));
            }
        }

        [Fact]
        public void Errores_LleganComoCOMException()
        {
            var kgnPlaud = new KGnPlaud();
            kgnPlaud.Set_Appserver("127.0.0.1", g_puerto.ToString());
            // No ProgramLogin ran on this client's session, so the server refuses the call, and
            // its fault text arrives in the COMException message.
            var sinLogin = Assert.Throws<COMException>(() => kgnPlaud.GenerarRMT(new object[] { 1 }));
            Assert.Contains("no se ha iniciado sesión", sinLogin.Message);

            kgnPlaud.Dispose();
            // Once the client is disposed, its calls fail with COMException as well.
            Assert.Throws<COMException>(() => kgnPlaud.BuscarFechaServidor());
        }
    }
}
