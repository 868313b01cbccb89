// Stand-in for the application server: every result is computed from what the call sent.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using KGnPlaudBD.ServiceReference;

namespace KGnPlaudServer
{
    /// <summary>
    /// One instance a session; it holds the user that logged in on that session. Mono sends a
    /// FaultException's text to the client only with IncludeExceptionDetailInFaults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKGnPlaud : IKGnPlaudWCF
    {
        /// <summary>
        /// The providers' data, kept for the whole server.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> g_proveedores = new ConcurrentDictionary<string, object>();

        private string g_usuario;

        /// <summary>
        /// Prints the call and refuses it when no login has run on this session.
        /// </summary>
        private void Verificar(string pStOperacion, object pArgumento)
        {
            Imprimir(pStOperacion, pArgumento);
            if (string.IsNullOrEmpty(g_usuario))
            {
                throw new FaultException(pStOperacion + ": no se ha iniciado sesión en este canal");
            }
        }

        private static void Imprimir(string pStOperacion, object pArgumento)
        {
            object[] p_arr = pArgumento as object[];
            Console.WriteLine(pStOperacion + " " + (p_arr != null ? "[" + string.Join(", ", p_arr) + "]" : pArgumento));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Imprimir("ProgramLogin", pDataIN);
            string usuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : null;
            if (string.IsNullOrEmpty(usuario))
            {
                pDataOUT = null;
                pStError = "Login fallido: falta el usuario";
                return 1;
            }
            g_usuario = usuario;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Verificar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Verificar("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Verificar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Verificar("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma;
        }

        public DateTime BuscarFechaServidor()
        {
            Verificar("BuscarFechaServidor", g_usuario);
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Verificar("AsignaEmpresa", pDataIN);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Verificar("ActualizarSalidas", pStCodProg);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Verificar("AS_ApplyUpdates", ProviderName);
            g_proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Verificar("AS_GetRecords", ProviderName);
            object oReturn;
            RecsOut = g_proveedores.TryGetValue(ProviderName, out oReturn) ? 1 : 0;
            return oReturn;
        }

        public object AS_GetProviderNames()
        {
            Verificar("AS_GetProviderNames", g_usuario);
            // A string[] inside object does not serialize on Mono, so the names go as one string.
            return string.Join(",", g_proveedores.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Verificar("AS_DataRequest", ProviderName);
            return Data.Length;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Verificar("AS_GetParams", ProviderName);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Verificar("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Verificar("AS_Execute", CommandText);
            Params = CommandText;
        }
    }
}
