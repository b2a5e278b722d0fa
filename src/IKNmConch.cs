/*
 * Declares the COM-visible contract that KNmConch implements, passing array data as object so COM
 * variants can cross the boundary before the implementation casts them to object arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmConchBD
{
    [Guid("9268D6CD-FA4F-4080-8E96-92F5A54C48EB")]
    [ComVisible(true)]
    public interface IKNmConch
    {
        /// <summary>
        /// Must run before the other members, since it creates the channel they all use.
        /// </summary>
        void Set_Appserver(string server, string service);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN );
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
