// Stand-in for MIDAS's IAppServer, the interface through which desktop dataset callers reach an
// application server. It holds the members AccountsPayableClient implements, and nothing else.
namespace Midas
{
    using System;

    public interface IAppServer
    {
        object AS_ApplyUpdates(String ProviderName, object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref object OwnerData);
        object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData);
        object AS_DataRequest(String ProviderName, Object Data);
        object AS_GetProviderNames();
        object AS_GetParams(String ProviderName, ref Object OwnerData);
        object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData);
        void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData);
    }
}
