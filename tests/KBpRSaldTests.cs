/*
 * Runs each KBpRSald call against AppServer's KBpRSaldService hosted in this process, whose
 * answers echo or count what it received, so each assertion checks what KBpRSald sent and how it
 * mapped the reply. xUnit builds a new instance for each test, so the constructor starts a fresh
 * host and Dispose closes it. RestartServer closes and reopens the host on the same port. The
 * service keeps applied deltas in a static dictionary, so they outlive restarts and are shared by
 * all tests in the process, which is why the provider names differ from test to test.
 */
namespace KBpRSaldBD.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using Xunit;

    /// <summary>
    /// Calls KBpRSald as the COM client does, against the stand-in application server started on a
    /// free localhost port for each test.
    /// </summary>
    public class KBpRSaldTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        readonly KBpRSald server = new KBpRSald();

        public KBpRSaldTests()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped at once so the
            // host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Program.Start(port);
            // The service name matches the path KBpRSaldWCF that Start registers for the endpoint.
            server.Set_Appserver("localhost:" + port, "KBpRSaldWCF");
        }

        public void Dispose()
        {
            host.Close();
        }

        int LogIn(string user, out object dataOut, out string error)
        {
            return server.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        void RestartServer()
        {
            // Closing and reopening the host drops the client's session, but deltas applied before
            // the restart survive in the static dictionary.
            host.Close();
            host = AppServer.Program.Start(port);
        }

        [Fact]
        public void ConnectsAndLogsIn()
        {
            object dataOut;
            string error;
            // A non-empty user makes the service return 0 and echo the user as the only item of
            // dataOut.
            Assert.Equal(0, LogIn("ana", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
            host.Close();
            // With the host closed, the test expects ProgramLogin to report failure as a return of
            // 1 with a non-empty error rather than to throw.
            Assert.Equal(1, LogIn("ana", out dataOut, out error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void GenericSendsDBNullAsOneEmptyItem()
        {
            object dataOut;
            // The service returns the length of what it received and echoes it back, so 2 here
            // means both items arrived.
            Assert.Equal(2, server.Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1 }, dataOut);
            // A DBNull argument is expected to reach the service as a one-item array holding an
            // empty string, which gives 1.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidorGivesTheServerClock()
        {
            // The service and the test share the machine's clock, so a window of one minute either
            // side is enough.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasAndAsignaEmpresaReachTheServer()
        {
            // These calls have no result, and the test passes as long as neither throws.
            server.ActualizarSalidas("NOMINA");
            server.AsignaEmpresa(new object[] { "EMP01" });
        }

        [Fact]
        public void BuscarPathProgramaArregloGivesBackThePrograms()
        {
            object dataOut;
            server.BuscarPathProgramaArreglo(new object[] { "NOMINA", "SALDOS" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NOMINA", "SALDOS" }, dataOut);
        }

        [Fact]
        public void GenerarRMTCountsItsData()
        {
            // The service returns the item count of its input, so three items give 3.
            Assert.Equal(3, server.GenerarRMT(new object[] { "2026", "12", "EMP01" }));
        }

        [Fact]
        public void EjecutarSQLAnswers()
        {
            object dataOut;
            string error;
            Assert.Equal(1, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal("", error);
            LogIn("ana", out dataOut, out error);
            // After a login and a restart, the test expects the first call, the insert, to fail
            // with a COMException and the next call to succeed with the count of its one item.
            RestartServer();
            Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "insert" }, out dataOut, out error));
            Assert.Equal(1, server.EjecutarSQL(new object[] { "select 2" }, out dataOut, out error));
        }

        [Fact]
        public void AppliedUpdatesComeBackFromGetRecordsAndProviderNames()
        {
            int errors, records;
            object ownerData = null, parameters = DBNull.Value;
            // The service returns null from AS_ApplyUpdates, and the test expects the client to
            // hand that back as DBNull.Value with ErrorCount 0.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Aplicado", new byte[] { 1, 2 }, 0, out errors, ref ownerData));
            Assert.Equal(0, errors);
            // The stored delta comes back byte for byte, and the test expects parameters to be set
            // to an empty string whether DBNull or an object array was passed in.
            Assert.Equal(new byte[] { 1, 2 }, server.AS_GetRecords("Aplicado", -1, out records, 0, null, ref parameters, ref ownerData));
            Assert.Equal("", parameters);
            parameters = new object[] { "x" };
            server.AS_GetRecords("Aplicado", -1, out records, 0, "select", ref parameters, ref ownerData);
            Assert.Equal("", parameters);
            // AS_GetProviderNames answers a sorted, comma-joined list of every name stored so far,
            // including those of other tests, so only membership is checked.
            Assert.Contains("Aplicado", ((string)server.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void ProviderRequestsAnswerFromTheirInput()
        {
            object ownerData = null, parameters = "p";
            // Each request is answered from its input: GetParams returns the provider name,
            // RowRequest the row, DataRequest the item count (1 for DBNull, as in Generic), and
            // AS_Execute writes the command text into OwnerData.
            Assert.Equal("Parametros", server.AS_GetParams("Parametros", ref ownerData));
            Assert.Equal(new byte[] { 7 }, server.AS_RowRequest("Filas", new byte[] { 7 }, 1, ref ownerData));
            Assert.Equal(1, server.AS_DataRequest("Datos", DBNull.Value));
            server.AS_Execute("Comando", "delete", ref parameters, ref ownerData);
            Assert.Equal("delete", ownerData);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            // After Dispose, any call is expected to fail with a COMException.
            server.Dispose();
            object dataOut;
            Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut));
        }

        [Fact]
        public void ReconnectsAndLogsInAgainAfterTheServerCameBack()
        {
            object dataOut, ownerData = null, parameters = "";
            string error;
            int errors, records;
            // The delta is applied after a login, and after the first restart the test expects
            // AS_GetRecords to return it.
            LogIn("ana", out dataOut, out error);
            server.AS_ApplyUpdates("Reconectado", new byte[] { 3 }, 0, out errors, ref ownerData);
            RestartServer();
            Assert.Equal(new byte[] { 3 }, server.AS_GetRecords("Reconectado", -1, out records, 0, "", ref parameters, ref ownerData));
            RestartServer();
            // After the second restart, the test expects the first call to throw and the following
            // AS_GetRecords still to give byte 3, so the failed update never reached the service.
            Assert.Throws<COMException>(() => server.AS_ApplyUpdates("Reconectado", new byte[] { 4 }, 0, out errors, ref ownerData));
            Assert.Equal(new byte[] { 3 }, server.AS_GetRecords("Reconectado", -1, out records, 0, "", ref parameters, ref ownerData));
        }

        [Fact]
        public void ARefusedReplayedLoginCarriesTheServerError()
        {
            object dataOut;
            string error;
            // An empty user makes the service refuse the login with 1 and its error text.
            Assert.Equal(1, LogIn("", out dataOut, out error));
            RestartServer();
            // After the restart, the test expects the next call to throw a COMException whose
            // message is that same error text.
            var refused = Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(error, refused.Message);
        }

        [Fact]
        public void AServerFaultCarriesItsText()
        {
            int records;
            object ownerData = null, parameters = "";
            // No test applies provider Vacio, so the service throws a FaultException, and the test
            // expects its text as the COMException message.
            var fault = Assert.Throws<COMException>(() => server.AS_GetRecords("Vacio", -1, out records, 0, "", ref parameters, ref ownerData));
            Assert.Equal("El proveedor Vacio no tiene datos", fault.Message);
        }

        [Fact]
        public void ProgramLoginRefusesANonArray()
        {
            object dataOut;
            string error;
            // A plain string given as the login data instead of an object array is expected to be
            // rejected with a COMException.
            Assert.Throws<COMException>(() => server.ProgramLogin("ana", out dataOut, out error));
        }
    }
}
