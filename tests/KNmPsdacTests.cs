using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using AppServer;
using Xunit;

namespace KNmPsdacBD.Tests
{
    /// <summary>
    /// Each test goes the desktop client's way: a new KNmPsdac pointed at the stand-in application
    /// server, opened in-process on a loopback port of the test's own.
    /// </summary>
    public class KNmPsdacTests : IDisposable
    {
        /// <summary>
        /// Only the end of a lost-session message is compared against this text, since the client
        /// puts other text in front of it.
        /// </summary>
        const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        static int lastPort = 18700;
        /// <summary>
        /// The static counter is shared by all instances, so each instance takes the next port (the
        /// first gets 18701) and no two hosts in this process ask for the same port.
        /// </summary>
        readonly int port = Interlocked.Increment(ref lastPort);
        readonly KNmPsdac client = new KNmPsdac();
        ServiceHost host;

        public KNmPsdacTests()
        {
            host = AppServerService.Open(port);
            client.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            // Abort tears the host down at once instead of waiting for open sessions to close.
            host.Abort();
        }

        int Login(string user, string password, out string error)
        {
            object output;
            return client.ProgramLogin(new object[] { user, password }, out output, out error);
        }

        void Login()
        {
            string error;
            Assert.Equal(0, Login("ana", "secreto", out error));
        }

        /// <summary>The server goes away and comes back on the same port: every session is lost.</summary>
        void RestartServer()
        {
            host.Abort();
            // The new host starts new per-session instances whose user is null, so the old
            // session's login is gone and any call but login faults until the client logs in
            // again.
            host = AppServerService.Open(port);
        }

        [Fact]
        public void ProgramLogin_AcceptsOrRefuses()
        {
            object output;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out output, out error));
            Assert.Equal(new object[] { "ana" }, (object[])output);
            Assert.Equal("", error);
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out output, out error));
            Assert.Equal("Usuario o clave vacios", error);
        }

        [Fact]
        public void AS_GetRecords_WrapsParamsAndResetsIt()
        {
            Login();
            object param = "p1", owner = "o";
            int recsOut;
            // The client is expected to wrap the scalar "p1" in a one-element array: RecsOut is
            // Params.Length, so 1, and a null CommandText joins as empty, giving "prov,10,2,,p1".
            // Afterwards param is expected to be an empty string.
            Assert.Equal("AS_GetRecords(prov,10,2,,p1) ana@", client.AS_GetRecords("prov", 10, out recsOut, 2, null, ref param, ref owner));
            Assert.Equal(1, recsOut);
            Assert.Equal("", param);
        }

        [Fact]
        public void AS_ApplyUpdates_ReturnsDBNullForNoErrors()
        {
            Login();
            object owner = "o";
            int errorCount;
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("prov", "delta", 5, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
            Assert.Equal("AS_ApplyUpdates(prov,delta,5) ana@", owner);
        }

        [Fact]
        public void AS_DataRequest_SendsDBNullAsOneEmptyString()
        {
            Login();
            // Data.Length is 1 and joining the one empty string gives "", so the text is
            // "prov,1,".
            Assert.Equal("AS_DataRequest(prov,1,) ana@", client.AS_DataRequest("prov", DBNull.Value));
        }

        [Fact]
        public void AS_GetProviderNames_Forwards()
        {
            Login();
            Assert.Equal("AS_GetProviderNames() ana@", client.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_Forwards()
        {
            Login();
            object owner = "o";
            Assert.Equal("AS_GetParams(prov,o) ana@", client.AS_GetParams("prov", ref owner));
        }

        [Fact]
        public void AS_RowRequest_Forwards()
        {
            Login();
            object owner = "o";
            Assert.Equal("AS_RowRequest(prov,row,3,o) ana@", client.AS_RowRequest("prov", "row", 3, ref owner));
        }

        [Fact]
        public void AS_Execute_Forwards()
        {
            Login();
            object param = "p", owner = "o";
            client.AS_Execute("prov", "cmd", ref param, ref owner);
            Assert.Equal("AS_Execute(prov,cmd,p) ana@", owner);
        }

        [Fact]
        public void Generic_SendsDBNullAsOneEmptyString()
        {
            Login();
            object output;
            // The returned count is pDataIN.Length, so 1, and the joined empty string leaves
            // "Generic()".
            Assert.Equal(1, client.Generic(DBNull.Value, out output));
            Assert.Equal(new object[] { "Generic() ana@" }, (object[])output);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerClock()
        {
            Login();
            DateTime before = DateTime.Now.AddSeconds(-1);
            // A window of one second on each side of the call is allowed, since server and test
            // read the same machine's clock.
            Assert.InRange(client.BuscarFechaServidor(), before, DateTime.Now.AddSeconds(1));
        }

        [Fact]
        public void ActualizarSalidas_Forwards()
        {
            Login();
            TextWriter console = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            try
            {
                client.ActualizarSalidas("P01");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("ActualizarSalidas(P01) ana@", written.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_Forwards()
        {
            Login();
            object output;
            client.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "params", "A", "u1", out output);
            Assert.Equal(new object[] { "BuscarPathProgramaArreglo(P01|P02,params,A,u1) ana@" }, (object[])output);
        }

        [Fact]
        public void GenerarRMT_Forwards()
        {
            Login();
            Assert.Equal(2, client.GenerarRMT(new object[] { "a", "b" }));
        }

        [Fact]
        public void AsignaEmpresa_SetsSessionCompany()
        {
            Login();
            client.AsignaEmpresa(new object[] { "EMP1" });
            // The company set by AsignaEmpresa appears in the next answer, which shows both calls
            // ran in the same server session.
            Assert.Equal("AS_GetProviderNames() ana@EMP1", client.AS_GetProviderNames());
        }

        [Fact]
        public void EjecutarSQL_Forwards()
        {
            Login();
            object output;
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "select 1" }, out output, out error));
            Assert.Equal(new object[] { "EjecutarSQL(select 1) ana@" }, (object[])output);
            Assert.Equal("", error);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Login();
            client.Dispose();
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }

        [Fact]
        public void RetryingCalls_LogInAgainAfterLostSession()
        {
            string error;
            Login("luis", "clave", out error);
            RestartServer();
            object param = DBNull.Value, owner = "o", output;
            int recsOut;
            // The answer names luis although the server lost that session, so the client must have
            // logged in again with the last credentials. DBNull params become one empty string:
            // "prov,1,0,," plus an empty join.
            Assert.Equal("AS_GetRecords(prov,1,0,,) luis@", client.AS_GetRecords("prov", 1, out recsOut, 0, "", ref param, ref owner));
            RestartServer();
            Assert.Equal(0, client.EjecutarSQL(new object[] { "q" }, out output, out error));
            Assert.Equal(new object[] { "EjecutarSQL(q) luis@" }, (object[])output);

            // Even a refused login replaces the stored credentials: the retry after the restart
            // logs in with an empty password and raises the login error as the COMException
            // message.
            Assert.Equal(1, Login("luis", "", out error));
            RestartServer();
            var relogin = Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "q" }, out output, out error));
            Assert.Equal("Usuario o clave vacios", relogin.Message);
        }

        [Fact]
        public void NonRetryingCalls_ReportLostSession()
        {
            Login();
            RestartServer();
            // BuscarFechaServidor does not log in again; its message is expected to end with two
            // spaces and the inactivity text.
            var date = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.EndsWith("  " + Inactivity, date.Message);

            client.Set_Appserver("localhost", port.ToString());
            Login();
            RestartServer();
            object param = "p", owner = "o";
            // No retry: a timeout gives the type name and the inactivity message, any other
            // channel failure its own message (Mono reports a lost session as a timeout).
            var execute = Assert.Throws<COMException>(() => client.AS_Execute("prov", "cmd", ref param, ref owner));
            // typeof(TimeoutException).FullName is "System.TimeoutException", so the first
            // accepted message is exactly that name followed by the inactivity text, with no
            // separator.
            Assert.True(execute.Message == typeof(TimeoutException).FullName + Inactivity || !execute.Message.Contains(Inactivity), execute.Message);
        }

        [Fact]
        public void ServerFault_ReachesCallerAsComException()
        {
            var fault = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Equal("BuscarFechaServidor: la sesion no ha iniciado", fault.Message);
            object owner = "o";
            fault = Assert.Throws<COMException>(() => client.AS_GetParams("prov", ref owner));
            Assert.Equal("AS_GetParams: la sesion no ha iniciado", fault.Message);
        }
    }
}
