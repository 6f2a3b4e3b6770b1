// Stand-in for the accounts-payable application server, a whole server program with its database
// that is not rebuilt here. It answers the WCF contract from what it receives, keeps what it is
// given in memory for all sessions, and prints one line for each call it receives.
namespace StandInServer
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Threading;
    using AccountsPayable.ServiceReference;

    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class AccountsPayableService : IAccountsPayableService
    {
        private static readonly ConcurrentDictionary<String, object> Records = new ConcurrentDictionary<String, object>();
        private static readonly ConcurrentDictionary<String, object> Parameters = new ConcurrentDictionary<String, object>();

        /// <summary>Started as: mono StandInServer.exe PORT. Runs until it is killed.</summary>
        public static void Main(String[] args)
        {
            ServiceHost host = Open(Int32.Parse(args[0]));
            Console.WriteLine("Listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Hosts the service at net.tcp://localhost:PORT/ with the discovery wrapper's binding.</summary>
        public static ServiceHost Open(Int32 port)
        {
            ServiceHost host = new ServiceHost(typeof(AccountsPayableService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IAccountsPayableService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
            KactusDiscovery.KnownTypesBehavior.Apply(endpoint);
            host.Open();
            return host;
        }

        private static void Print(String operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + String.Join(", ", args.Select(Text)) + ")");
        }

        private static String Text(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value ?? "null") : "{" + String.Join(", ", items.Select(Text)) + "}";
        }

        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Print("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Records[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object[] Params, ref object OwnerData)
        {
            Print("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object data;
            RecsOut = Records.TryGetValue(ProviderName, out data) && data != null ? 1 : 0;
            return data;
        }

        public object AS_DataRequest(String ProviderName, object[] Data)
        {
            Print("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Print("AS_GetProviderNames");
            return String.Join(",", Records.Keys);
        }

        public object AS_GetParams(String ProviderName, ref object OwnerData)
        {
            Print("AS_GetParams", ProviderName, OwnerData);
            object data;
            Parameters.TryGetValue(ProviderName, out data);
            return data;
        }

        public object AS_RowRequest(String ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Print("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(String ProviderName, String CommandText, ref object Params, ref object OwnerData)
        {
            Print("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Parameters[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out String pStError)
        {
            Print("ProgramLogin", new object[] { pDataIN });
            String user = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = new object[] { user };
            pStError = user == "" ? "Usuario vacío: no se puede ingresar" : "";
            return user == "" ? 1 : 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Print("Generic", new object[] { pDataIN });
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Print("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(String pStCodProg)
        {
            Print("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object[] pDataOUT)
        {
            Print("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Print("GenerarRMT", new object[] { pDataIN });
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Print("AsignaEmpresa", new object[] { pDataIN });
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out String pStError)
        {
            Print("EjecutarSQL", new object[] { pDataIN });
            if (pDataIN == null || pDataIN.Length == 0 || String.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
                throw new FaultException("La sentencia SQL está vacía");
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
