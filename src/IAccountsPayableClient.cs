/*
 * Declares the members the client class exposes to COM besides the provider calls: channel setup,
 * login and the service's own operations. Set_Appserver has to be called before the others, since
 * they use the channel it creates.
 */
namespace AccountsPayable
{
    using System;
	using System.Runtime.InteropServices;
        
    [ComVisible(true)]
    [Guid("28227955-BEDE-4008-AB63-F3EAD88547CB")]
    public interface IAccountsPayableClient 
	{
        void Set_Appserver(String valueA, String valueB);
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
