/*
 * Declares the COM-visible operations of the adapter beyond the provider calls: Set_Appserver,
 * which must come first, followed by login and the remaining service calls. They take object
 * parameters so COM clients can pass variants, which the adapter casts to arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace KactusGateway
{
    [ComVisible(true)]
    [Guid("546EB5AF-FFCF-416C-A1AE-A7830EE98F8D")]
    public interface IAppServerComAdapter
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
        int progreso(object pDataIn, out object pDataOut, out string pStError);
        int procesar(object pDataIn, out object pDataOut, out string pStError);
    }
}
