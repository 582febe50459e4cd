using System;
using System.Runtime.InteropServices;

namespace KNmPectrBD
{
    /// <summary>
    /// The interface GUID is part of the COM contract that existing clients are bound to.
    /// </summary>
    [Guid("D327E3E9-A42E-4F88-B19A-386677515302"), ComVisible(true)]
    public interface IKNmPectr
    {
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// The out text is filled by the service. A connection failure returns 1 with its message
        /// and does not throw.
        /// </summary>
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
