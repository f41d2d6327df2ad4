/*
 * Declares the COM-visible contract, under a fixed interface GUID, for the members that KNmAcArb
 * exposes beyond IAppServer. Data crosses as object so that COM variants can pass through. Most
 * calls return an int status and hand back data and error text in out parameters. Set_Appserver
 * must run first, because it opens the connection that every other member uses.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmAcArbBD
{
    [ComVisible(true)]
    [Guid("00A957CF-8C6D-47D2-A8ED-8068F0F0BDC4")]
    public interface IServiceFacade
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

        int GenericMethod(object pDataIn, out object pDataOut, out string pStError);

        int Progreso(object pDataIn, out object pDataOut, out string pStError);

        int Procesar(object pDataIn, out object pDataOut, out string pStError);

    }
}
