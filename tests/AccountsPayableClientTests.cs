namespace AccountsPayable.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using StandInServer;
    using Xunit;

    /// <summary>
    /// Each test connects a client, as a caller does, to the stand-in server opened in-process on
    /// a free loopback port, and reads what the server prints from the console.
    /// </summary>
    public class AccountsPayableClientTests : IDisposable
    {
        /// <summary>
        /// Expected at the end of the Generic failure message after a restart, directly after the
        /// exception's type name.
        /// </summary>
        private const String Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Console.SetOut is process-wide, so this writer collects every Print line from the
        /// in-process server.
        /// </summary>
        private readonly StringWriter serverOutput = new StringWriter();
        /// <summary>
        /// Kept so RestartServer can reopen the host at the address the client already points to.
        /// </summary>
        private readonly Int32 port;
        private ServiceHost server;
        private readonly AccountsPayableClient client = new AccountsPayableClient();

        public AccountsPayableClientTests()
        {
            // Redirected before the host opens, so no server line is missed.
            Console.SetOut(serverOutput);
            // Port 0 makes the system pick a free loopback port, and the listener is stopped so
            // the service host can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = AccountsPayableService.Open(port);
            client.Set_Appserver("localhost:" + port, "");
        }

        public void Dispose()
        {
            client.Dispose();
            // Abort drops the host at once, without waiting for open sessions to close.
            server.Abort();
        }

        private Int32 Login(String user, out object dataOut, out String error)
        {
            return client.ProgramLogin(new object[] { user, "clave" }, out dataOut, out error);
        }

        private void LogInAs(String user)
        {
            object dataOut;
            String error;
            // Asserts success, so the reconnect tests start from a client that has logged in.
            Assert.Equal(0, Login(user, out dataOut, out error));
        }

        private void RestartServer()
        {
            // Aborting drops the client's open connection, and the new host on the same port
            // starts with the same static data, so records stored before a restart can still be
            // read.
            server.Abort();
            server = AccountsPayableService.Open(port);
        }

        private Int32 Printed(String line)
        {
            // Splitting on '\n' and trimming '\r' works for either newline. For example, two
            // logins as ana give 2 for "ProgramLogin({ana, clave})".
            return serverOutput.ToString().Split('\n').Count(l => l.TrimEnd('\r') == line);
        }

        /// <summary>
        /// Takes object so that tests can pass inputs that are not arrays, such as a plain string.
        /// </summary>
        private Int32 EjecutarSQL(object data)
        {
            object dataOut;
            String error;
            return client.EjecutarSQL(data, out dataOut, out error);
        }

        [Fact]
        public void ConnectsAndLogsIn()
        {
            object dataOut;
            String error;
            Assert.Equal(0, Login("ana", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
            // The server's Text renders arrays in braces, so the two input items print as {ana,
            // clave}.
            Assert.Equal(1, Printed("ProgramLogin({ana, clave})"));
        }

        [Fact]
        public void GetRecordsReturnsTheProvidersData()
        {
            int errorCount, recsOut;
            object ownerData = "owner", parameters = new object[] { 1, "a" };
            client.AS_ApplyUpdates("records", new object[] { "P1", 10.5 }, 0, out errorCount, ref ownerData);

            object records = client.AS_GetRecords("records", -1, out recsOut, 0, "SELECT", ref parameters, ref ownerData);

            Assert.Equal(new object[] { "P1", 10.5 }, records);
            // RecsOut is 1 because the server found a non-null entry stored under "records".
            Assert.Equal(1, recsOut);
            // The server leaves Params unchanged, yet the client is expected to hand back an empty
            // string.
            Assert.Equal("", parameters);
            Assert.Equal(1, Printed("AS_GetRecords(records, -1, 0, SELECT, {1, a}, owner)"));
        }

        [Fact]
        public void ApplyUpdatesTurnsANullAnswerIntoDBNull()
        {
            // Starting at -1 shows that the server's 0 is the value copied into errorCount.
            int errorCount = -1;
            object ownerData = "owner";
            object answer = client.AS_ApplyUpdates("updates", new object[] { "P1", 2 }, 5, out errorCount, ref ownerData);

            // The server returns null, and the client is expected to turn that into DBNull.Value.
            Assert.Same(DBNull.Value, answer);
            Assert.Equal(0, errorCount);
            Assert.Equal(1, Printed("AS_ApplyUpdates(updates, {P1, 2}, 5, owner)"));
        }

        [Fact]
        public void ExecuteReturnsParamsAndOwnerDataAsTheServerLeavesThem()
        {
            object parameters = new object[] { "p", 3 }, ownerData = new object[] { "o", 4 };
            client.AS_Execute("execute", "UPDATE", ref parameters, ref ownerData);

            Assert.Equal(new object[] { "p", 3 }, parameters);
            Assert.Equal(new object[] { "o", 4 }, ownerData);
            Assert.Equal(1, Printed("AS_Execute(execute, UPDATE, {p, 3}, {o, 4})"));
        }

        [Fact]
        public void GetProviderNamesListsTheProvidersWithData()
        {
            int errorCount;
            object ownerData = "";
            client.AS_ApplyUpdates("names", new object[] { "P1", "P2" }, 0, out errorCount, ref ownerData);

            // Other tests' providers may also be listed, since the dictionary is static, so
            // membership is checked instead of equality.
            Assert.Contains("names", ((String)client.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void GetParamsReturnsTheServersParams()
        {
            object parameters = new object[] { "x", 1 }, ownerData = "";
            client.AS_Execute("params", "", ref parameters, ref ownerData);

            // AS_Execute stored the Params under "params", and AS_GetParams reads them back.
            Assert.Equal(new object[] { "x", 1 }, client.AS_GetParams("params", ref ownerData));
        }

        [Fact]
        public void DataRequestReturnsTheServersAnswer()
        {
            Assert.Equal(new object[] { "a", 2 }, client.AS_DataRequest("data", new object[] { "a", 2 }));
        }

        [Fact]
        public void RowRequestReturnsTheServersAnswer()
        {
            object ownerData = "";
            Assert.Equal(new object[] { "row", 7 }, client.AS_RowRequest("rows", new object[] { "row", 7 }, 1, ref ownerData));
        }

        [Fact]
        public void GenericReturnsTheServersCodeAndData()
        {
            object dataOut;
            Assert.Equal(3, client.Generic(new object[] { "a", "b", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", "b", 1 }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersDate()
        {
            // A minute either way allows for call time, because the server reads the clock of the
            // same machine.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            client.ActualizarSalidas("CXP001");
            // Void methods are checked only through the line the server printed.
            Assert.Equal(1, Printed("ActualizarSalidas(CXP001)"));
        }

        [Fact]
        public void BuscarPathProgramaArregloReturnsTheServersData()
        {
            object dataOut;
            client.BuscarPathProgramaArreglo(new object[] { "CXP001", "CXP002" }, "p", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "CXP001", "CXP002" }, dataOut);
        }

        [Fact]
        public void GenerarRMTReturnsTheServersCode()
        {
            Assert.Equal(2, client.GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void AsignaEmpresaReachesTheServer()
        {
            client.AsignaEmpresa(new object[] { "E01", "Empresa" });
            Assert.Equal(1, Printed("AsignaEmpresa({E01, Empresa})"));
        }

        [Fact]
        public void EjecutarSQLReturnsTheServersCodeDataAndError()
        {
            object dataOut;
            String error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1", 2 }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", 2 }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void DisposeReleasesTheChannel()
        {
            client.BuscarFechaServidor();
            client.Dispose();
            // After Dispose the client is expected to raise COMException, not
            // ObjectDisposedException.
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }

        [Fact]
        public void ReconnectLogsInAgainWithTheKeptInputWhereTheMethodSaysSo()
        {
            LogInAs("ana");
            int errorCount, recsOut;
            object parameters = "", ownerData = "";
            client.AS_ApplyUpdates("reconnect", new object[] { "P1", 3 }, 0, out errorCount, ref ownerData);
            // Holds the client's private channel from before the restart, so its state can be
            // checked afterwards.
            IClientChannel replaced = (IClientChannel)typeof(AccountsPayableClient).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);

            RestartServer();
            object dataOut;
            String error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1", 2 }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", 2 }, dataOut);
            // A second ProgramLogin line shows the client logged in again with {ana, clave} before
            // retrying the EjecutarSQL.
            Assert.Equal(2, Printed("ProgramLogin({ana, clave})"));
            // The replaced channel must be closed once a new one has taken over.
            Assert.Equal(CommunicationState.Closed, replaced.State);

            RestartServer();
            // The record stored before two restarts is still returned because the server's
            // dictionary is static, and the login count rises to 3.
            Assert.Equal(new object[] { "P1", 3 }, client.AS_GetRecords("reconnect", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            Assert.Equal(3, Printed("ProgramLogin({ana, clave})"));

            RestartServer();
            COMException generic = Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut));
            Assert.StartsWith("System.", generic.Message);
            Assert.EndsWith("Exception" + Inactivity, generic.Message);
            // Generic does not log in again: the count stays 3 and the failure is reported with
            // the inactivity text.
            Assert.Equal(3, Printed("ProgramLogin({ana, clave})"));
        }

        [Fact]
        public void AReconnectLoginThatFailsRaisesACOMException()
        {
            LogInAs("ana");
            object dataOut;
            String error;
            // This failed login with an empty user comes after the successful one.
            Assert.Equal(1, Login("", out dataOut, out error));
            Assert.NotEqual("", error);

            RestartServer();
            // On reconnect the client replays the last login input, the empty user, so the
            // exception carries the server's login error text.
            Assert.Equal(error, Assert.Throws<COMException>(() => EjecutarSQL(new object[] { "SELECT 1" })).Message);

            server.Abort();
            // A plain TCP listener on the port accepts the first connection and closes it, so no
            // net.tcp session can be set up.
            TcpListener dropsEachConnection = new TcpListener(IPAddress.Loopback, port);
            dropsEachConnection.Start();
            dropsEachConnection.AcceptTcpClientAsync().ContinueWith(accepted => accepted.Result.Close());
            // A reconnect that cannot complete must still surface as COMException.
            Assert.Throws<COMException>(() => EjecutarSQL(new object[] { "SELECT 1" }));
            dropsEachConnection.Stop();
        }

        [Fact]
        public void LoginOnALostConnectionAnswersZeroWithTheErrorText()
        {
            LogInAs("ana");
            server.Abort();

            object dataOut;
            String error;
            // With the host gone, a login is expected to return 0, with 0 as dataOut and the
            // failure only in the error text.
            Assert.Equal(0, Login("ana", out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.False(String.IsNullOrEmpty(error));
        }

        [Fact]
        public void InputsAreNormalisedBeforeTheyAreSent()
        {
            int recsOut;
            object ownerData = "", parameters = DBNull.Value;
            client.AS_GetRecords("normalised", 1, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Equal("", parameters);
            // DBNull.Value parameters are sent as an empty array {}, and a null CommandText
            // arrives as "". The server would print null for a null value.
            Assert.Equal(1, Printed("AS_GetRecords(normalised, 1, 0, , {}, )"));

            parameters = 7;
            client.AS_GetRecords("normalised", 1, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Equal("", parameters);
            // A single value, 7, is wrapped into a one-item array {7}.
            Assert.Equal(1, Printed("AS_GetRecords(normalised, 1, 0, , {7}, )"));

            object dataOut;
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal(new object[] { "" }, client.AS_DataRequest("normalised", DBNull.Value));
        }

        [Fact]
        public void FailuresBecomeCOMExceptionsAsEachMethodSays()
        {
            // The server's fault text comes through unchanged as the COMException message.
            Assert.Equal("La sentencia SQL está vacía", Assert.Throws<COMException>(() => EjecutarSQL(new object[] { "" })).Message);

            object dataOut;
            // Generic lets the InvalidCastException from a string input through as it is.
            Assert.Throws<InvalidCastException>(() => client.Generic("SELECT", out dataOut));
            // EjecutarSQL wraps the same cast failure in a COMException whose message starts with
            // the type name and two spaces.
            Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => EjecutarSQL("SELECT")).Message);
        }
    }
}
