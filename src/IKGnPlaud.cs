/*
 * Declares the COM-visible contract that KGnPlaud implements. COM clients point the object at a
 * service host and port, then call the login, generic, SQL and other operations. Array data
 * travels as plain object parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnPlaudBD
{
    [ComVisible(true)]
    [Guid("CEDADB0C-713D-44C5-ABD0-79B7489963B7")]
    public interface IKGnPlaud
    {
        /// <summary>
        /// Call this before any other member, because it builds the channel that every other call
        /// uses.
        /// </summary>
        void Set_Appserver(string pStHost, string pStPuerto);

        #region "METODOS KACTUS"

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        #endregion
    }
}
