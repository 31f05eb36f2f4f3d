/*
 * Declares the COM-visible interface, with a fixed Guid, through which COM clients call KBpRSald,
 * which forwards each method to a WCF service; Set_Appserver must run first, since the other calls
 * need the channel it builds.
 */
using System;
using System.Runtime.InteropServices;

namespace KBpRSaldBD
{
    [Guid("9F7868DE-FA4C-4981-AB08-284EC562F697"), ComVisible(true)]
    public interface IKBpRSald
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
