using System;
using System.Linq;
using System.Runtime.InteropServices;
using AppServer;
using Xunit;

namespace KNmPectrBD.Tests
{
    /// <summary>
    /// Each job of KNmPectr, called through IKNmPectr and Midas.IAppServer as a COM client calls it.
    /// </summary>
    public class KNmPectrTests : IClassFixture<Server>
    {
        readonly Server server;
        /// <summary>
        /// ProviderRecords_AreWrittenAndReadBack passes this by ref and checks that it still holds
        /// "owner" afterwards.
        /// </summary>
        object ownerData = "owner";

        public KNmPectrTests(Server server)
        {
            this.server = server;
        }

        /// <summary>
        /// Calls is static and grows for the life of the process, so a true result only proves the
        /// line was logged at some point, not by this test; the lock matches the one AppService
        /// takes when it adds a line.
        /// </summary>
        static bool Served(string line)
        {
            lock (AppService.Calls)
                return AppService.Calls.Contains(line);
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersAnswer()
        {
            IKNmPectr client = server.Connect();
            object dataOut;
            string error;

            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secret" }, out dataOut, out error));
            object[] data = (object[])dataOut;
            Assert.Equal("ana", data[0]);
            Assert.IsType<DateTime>(data[1]);
            Assert.Equal("", error);

            Assert.Equal(1, client.ProgramLogin(new object[] { "", "secret" }, out dataOut, out error));
            Assert.Equal("A user is needed to log in", error);
        }

        [Fact]
        public void Generic_ReturnsTheServersDataAndCode()
        {
            IKNmPectr client = server.Login("ana");
            object dataOut;

            Assert.Equal(2, client.Generic(new object[] { "ping", 7 }, out dataOut));
            Assert.Equal(new object[] { "ping", 7 }, (object[])dataOut);

            // A DBNull input is expected to reach the server as a one-item array holding "", which
            // is why the count is 1.
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersTime()
        {
            IKNmPectr client = server.Login("ana");

            // The server's time is accepted within a minute either side of the local clock.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void CallsWithoutAnswer_ReachTheServer()
        {
            IKNmPectr client = server.Login("ana");

            // These calls give no answer, so the test looks for their lines in the server log
            // instead; AsignaEmpresa logs its whole array.
            client.ActualizarSalidas("NM-EXIT");
            client.AsignaEmpresa(new object[] { "company-7", "x" });

            Assert.Equal(2, client.GenerarRMT(new object[] { "rmt-1", "rmt-2" }));
            Assert.True(Served("ActualizarSalidas NM-EXIT"));
            Assert.True(Served("AsignaEmpresa {company-7, x}"));
            Assert.True(Served("GenerarRMT {rmt-1, rmt-2}"));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsOnePathForEachProgram()
        {
            IKNmPectr client = server.Login("ana");
            object dataOut;

            client.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "p=1", "A", "ana", out dataOut);

            string[] paths = ((object[])dataOut).Cast<string>().ToArray();
            Assert.Equal(2, paths.Length);
            Assert.Contains("NM001", paths[0]);
            Assert.Contains("NM002", paths[1]);
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheResultOrTheServiceError()
        {
            IKNmPectr client = server.Login("ana");
            object dataOut;
            string error;

            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);

            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("No SQL statement was given", error);
        }

        [Fact]
        public void ProviderRecords_AreWrittenAndReadBack()
        {
            Midas.IAppServer appServer = server.Login("ana");
            int errorCount, recsOut;

            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("records", new object[] { "r1", "r2" }, 0, out errorCount, ref ownerData));
            // A bare 5, not an array: AS_GetParams later returns {5}, so the value is expected to
            // travel as a one-item array, and this variable is expected to come back as "".
            object parameters = 5;
            object records = appServer.AS_GetRecords("records", -1, out recsOut, 0, null, ref parameters, ref ownerData);

            Assert.Equal(new object[] { "r1", "r2" }, (object[])records);
            Assert.Equal(2, recsOut);
            Assert.Equal("", parameters);
            Assert.Equal("owner", ownerData);
            Assert.True(Served("AS_GetRecords {records, }"));
            Assert.Equal(new object[] { 5 }, (object[])appServer.AS_GetParams("records", ref ownerData));
        }

        [Fact]
        public void ProviderRequests_ReturnTheServersAnswer()
        {
            Midas.IAppServer appServer = server.Login("ana");
            object parameters = new object[] { "year", 2026 };

            appServer.AS_Execute("execute", "UPDATE", ref parameters, ref ownerData);

            Assert.Equal(new object[] { "year", 2026 }, (object[])appServer.AS_GetParams("execute", ref ownerData));
            Assert.True(Served("AS_Execute {execute, UPDATE}"));
            // The provider list covers every provider created in the process, including those from
            // other tests, so membership is checked rather than equality.
            Assert.Contains("execute", ((string)appServer.AS_GetProviderNames()).Split(','));
            Assert.Equal(new object[] { "a", 1 }, (object[])appServer.AS_DataRequest("execute", new object[] { "a", 1 }));
            Assert.Equal(new object[] { "row", 2 }, (object[])appServer.AS_RowRequest("execute", new object[] { "row", 2 }, 0, ref ownerData));
        }

        [Fact]
        public void Errors_BecomeComErrors()
        {
            KNmPectr component = server.Connect();
            object dataOut;

            // With no login, Serve raises a FaultException, and its message is expected to come
            // through unchanged as the COMException message.
            COMException refused = Assert.Throws<COMException>(() => ((IKNmPectr)component).Generic(new object[] { "x" }, out dataOut));
            Assert.Equal("Generic: a login is needed first", refused.Message);
            // Data that is not an array is expected to fail with an InvalidCastException rather
            // than a COMException.
            Assert.Throws<InvalidCastException>(() => ((Midas.IAppServer)component).AS_DataRequest("execute", 5));
        }

        [Fact]
        public void Dispose_EndsTheConnection()
        {
            KNmPectr component = server.Login("ana");
            object dataOut;

            component.Dispose();

            COMException error = Assert.Throws<COMException>(() => ((IKNmPectr)component).Generic(new object[] { "x" }, out dataOut));
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}
