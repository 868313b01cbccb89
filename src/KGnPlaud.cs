/*
 * Exposes a COM object that forwards each call through the WCF channel held in com. It reshapes
 * COM arguments into the object[] forms the contract expects and reports failures to the COM
 * client as COMException, except where a method notes otherwise. Set_Appserver must run first, and
 * ProgramLogin keeps its input so that InicializaServer can rebuild the channel and replay the
 * login. On communication errors, the AS_ read methods reconnect and retry once, AS_ApplyUpdates
 * and EjecutarSQL reconnect without resending, and the rest only report.
 */
using System;
using System.Runtime.InteropServices;
using KGnPlaudBD.ServiceReference;
using System.ServiceModel;
using KactusDiscovery;

namespace KGnPlaudBD
{
    /// <summary>
    /// Registered for COM under a fixed GUID and ProgId. AutoDual generates a class interface that
    /// exposes all public members, including the IAppServer methods, to early- and late-bound
    /// callers.
    /// </summary>
    [ComVisible(true)]
    [Guid("57E46D94-8EE7-4F5F-BC4A-CCCE8A89C943")]
    [ProgId("KGnPlaudBD.KGnPlaud")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KGnPlaud: IKGnPlaud, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Replaced on every reconnect. Set_Appserver aborts the old channel first.
        /// </summary>
        private IKGnPlaudWCF com;
        /// <summary>
        /// User-facing text saying the idle time was exceeded and the user must sign in again. The
        /// AS_ methods and Generic append it directly after the exception's full type name with no
        /// space; the later methods put two spaces between them.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Input of the latest ProgramLogin call, kept so InicializaServer can repeat the same
        /// login on a new channel. It is null until ProgramLogin has run.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Error text from the login that InicializaServer replays. It becomes the COMException
        /// message when that login returns 1.
        /// </summary>
        private string g_Txterror;

        //Parametros de KactusDiscovery
        private string g_host;
        /// <summary>
        /// Together with g_host, this holds the address from the last Set_Appserver call, which
        /// InicializaServer passes back to rebuild the channel.
        /// </summary>
        private string g_puerto;

        #region "METODOS APPSERVER"

        /// <summary>
        /// Sends a delta to the provider and returns the service's result. ErrorCount and OwnerData
        /// come straight back from the service.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object oReturn;
            try
            {
                oReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                if (oReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return oReturn;
                }
            }
            catch (FaultException f)
            {
                // FaultException derives from CommunicationException, so it must be caught first.
                // Otherwise a service-side error would trigger a reconnect.
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // The server may already have applied the delta, so it is not sent again: the
                // channel is rebuilt and logged in again for the next call, and the failure reported.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Fetches records from the provider. CommandText and Params are normalized first, because
        /// the contract takes a string and an object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object oReturn;
            if (CommandText == null) { CommandText = ""; }
            // DBNull becomes "", and the next step wraps it, so the service receives { "" }.
            if (Params is DBNull) { Params = ""; }
            object[] p_params;
            // An array passes as is. Any other value, null included, is wrapped: Params = 5 is
            // sent as { 5 }.
            if (Params is object[])
            {
                p_params = (object[])Params;
            }
            else
            {
                p_params = new object[1];
                p_params[0] = Params;
            }
            try
            {
                oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_params, ref OwnerData);
                // On success the caller's Params is reset to "", and whatever the service writes
                // back into p_params is not copied to it.
                Params = "";
                return oReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuilds the channel, replays the login and sends the same request once more; a
                // timeout below takes the same path.
                InicializaServer();
                // This retry runs outside the try, so a second failure leaves as its own exception
                // type instead of a COMException.
                oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_params, ref OwnerData);
                Params = "";
                return oReturn;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_params, ref OwnerData);
                Params = "";
                return oReturn;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] p_params;
            // The cast runs before the try, so a value that is neither DBNull nor object[] raises
            // InvalidCastException directly. A null Data is sent as a null array.
            if (!(Data is DBNull))
            {
                p_params = (object[])Data;
            }
            else
            {
                // DBNull is sent as { "" }.
                p_params = new object[1];
                p_params[0] = "";
            }
            try
            {
                object oReturn;
                oReturn = com.AS_DataRequest(ProviderName, p_params);
                return oReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects, replays the login and retries once outside any handler. Timeouts, by
                // contrast, are only reported.
                InicializaServer();
                object oReturn;
                oReturn = com.AS_DataRequest(ProviderName, p_params);
                return oReturn;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A communication error here triggers one reconnect and retry; a timeout does not.
        /// AS_GetParams and AS_RowRequest follow the same rules.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                object oReturn;
                oReturn = com.AS_GetProviderNames();
                return oReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object oReturn;
                oReturn = com.AS_GetProviderNames();
                return oReturn;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData travels to the service and back by reference.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                object oReturn;
                oReturn = com.AS_GetParams(ProviderName, ref OwnerData);
                return oReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object oReturn;
                oReturn = com.AS_GetParams(ProviderName, ref OwnerData);
                return oReturn;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                object oReturn;
                oReturn = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                return oReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object oReturn;
                oReturn = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                return oReturn;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// No error here reconnects or retries. A communication error is reported with only its own
        /// message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException f)
            {
                throw new COMException(f.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region "METODOS KACTUS"

        /// <summary>
        /// Logs in on the current channel and returns the service's code. InicializaServer treats a
        /// return of 1 as failure, with the reason in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so even a login that then fails is the one
                // InicializaServer will replay.
                this.g_data_in = p_data_in;
                object[] p_arr = (object[])p_data_in;
                object[] p_arrOut;
                int iReturn = com.ProgramLogin(p_arr, out p_arrOut, out p_txtError);
                p_data_out = p_arrOut;
                return iReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex1)
            {
                // Communication and timeout errors do not throw. The method returns 0, sets
                // p_data_out to the integer 0 and puts the exception message in p_txtError.
                p_data_out = 0;
                p_txtError = ex1.Message;
                return 0;

            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull is sent as { "" }, and anything else must be an object[]. The cast is outside the
        /// try, so other types raise InvalidCastException directly.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_arr;
            if (pDataIN is DBNull)
            {
                p_arr = new object[1];
                p_arr[0] = "";
            }
            else
            {
                p_arr = (object[])pDataIN;
            }
            try
            {
                object[] p_arrOut;
                int iReturn = com.Generic(p_arr, out p_arrOut);
                pDataOUT = p_arrOut;
                return iReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication errors are reported without rebuilding the channel. The same holds
                // for every method from here to EjecutarSQL.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The cast is inside the try, so a non-array argument surfaces as a COMException naming
        /// InvalidCastException. GenerarRMT and AsignaEmpresa behave the same way.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_arr = (object[])pArrPrograma;
                object[] p_arrOut;
                com.BuscarPathProgramaArreglo(p_arr, pStParams, pStTipUsua, pStCodUsua, out p_arrOut);
                pDataOUT = p_arrOut;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] p_arr = (object[])pDataIN;
                return com.GenerarRMT(p_arr);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p_arr = (object[])pDataIN;
                com.AsignaEmpresa(p_arr);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The service fills pDataOUT and pStError, and its integer result is returned unchanged.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] p_arr;
            object[] p_arrOut;
            int iReturn;
            try
            {
                p_arr = (object[])pDataIN;
                iReturn = com.EjecutarSQL(p_arr, out p_arrOut, out pStError);
                pDataOUT = p_arrOut;
                return iReturn;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // The statement may already have run on the server, so it is not sent again: the
                // channel is rebuilt and logged in again for the next call, and the failure reported.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the channel with the stored host and port, then replays the last login. If
        /// ProgramLogin never ran, the replayed login sends a null array.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_puerto);
            // Only a return of 1 raises here. ProgramLogin returns 0 for its own communication and
            // timeout errors, so those cases do not raise at this point.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Until this runs, com is null, and every other public call fails with a
        /// NullReferenceException reported as a COMException.
        /// </summary>
        public void Set_Appserver(string pStHost, string pStPuerto)
        {
            g_host = pStHost;
            g_puerto = pStPuerto;

            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // Because the contract requires sessions, each new channel begins a new server
            // session.
            com = new ServiceWrapper<IKGnPlaudWCF>(pStHost, pStPuerto).Channel;
        }


        /// <summary>
        /// A faulted channel is aborted, because Close on a faulted WCF channel throws. Any other
        /// channel is closed gracefully. com stays set afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
