/*
 * Declares the COM-visible interface of service calls that KNmPsdac implements. COM clients pass
 * arrays as plain Object values, which the implementation casts to object[]. Set_Appserver must be
 * called before the others because it creates the channel they use.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPsdacBD
{
    #region IKNmPsdac

    [ComVisible(true)]
    [Guid("A689978C-5CE3-4BC1-B6F4-4EEA619E680A")]
    public interface IKNmPsdac
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);

    }

    #endregion
}
