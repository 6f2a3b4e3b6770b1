// A desktop caller's part: mono Example.exe host:port user
namespace Example
{
    using System;
    using AccountsPayable;

    public static class Program
    {
        public static void Main(String[] args)
        {
            using (AccountsPayableClient client = new AccountsPayableClient())
            {
                client.Set_Appserver(args[0], "");
                object dataOut;
                String error;
                // The login's return code and error text are only printed, and the calls below run
                // whatever the login returned.
                Console.WriteLine("Login: " + client.ProgramLogin(new object[] { args[1] }, out dataOut, out error) + " " + error);
                Console.WriteLine("Server date: " + client.BuscarFechaServidor());

                int code = client.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM PROVEEDORES" }, out dataOut, out error);
                Console.WriteLine("EjecutarSQL: " + code + " " + String.Join(", ", (object[])dataOut) + " " + error);

                int errorCount, recsOut;
                object ownerData = "", parameters = DBNull.Value;
                client.AS_ApplyUpdates("Proveedores", new object[] { "P001", "Papeleria Central", 1250.50 }, 0, out errorCount, ref ownerData);
                object records = client.AS_GetRecords("Proveedores", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("Records (" + recsOut + "): " + String.Join(", ", (object[])records));
            }
        }
    }
}
