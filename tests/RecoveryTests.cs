/*
 * Checks how a component's next call behaves after its server stops or restarts. Each test builds
 * its own Server in a using block, so the shared fixture of KNmPectrTests is untouched, and
 * Dispose aborts the host at the end. Stop aborts the host and drops every session. Start opens a
 * new host on the same address, and a session on it has no user until a login arrives.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace KNmPectrBD.Tests
{
    /// <summary>
    /// Calls after the server has gone away, each test with a server of its own.
    /// </summary>
    public class RecoveryTests
    {
        [Fact]
        public void AfterARestart_TheLoginIsReplayedAndTheCallSucceeds()
        {
            using (Server server = new Server())
            {
                KNmPectr component = server.Login("ana");
                object parameters = 1, ownerData = null, dataOut;
                string error;
                int recsOut;

                server.Stop();
                server.Start();
                Assert.Equal(0, ((IKNmPectr)component).EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);

                server.Stop();
                server.Start();
                // A second restart checks the same recovery through the IAppServer path.
                Assert.IsType<object[]>(((Midas.IAppServer)component).AS_GetRecords("recovery", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            }
        }

        [Fact]
        public void AfterARestart_ARefusedLoginBecomesAComError()
        {
            using (Server server = new Server())
            {
                KNmPectr component = server.Login("ana");
                object parameters = 1, ownerData = null, dataOut;
                string error;
                int recsOut;
                // This refused login becomes the latest one, so it is the login replayed after the
                // restart, and its error is expected as the COMException message.
                Assert.Equal(1, ((IKNmPectr)component).ProgramLogin(new object[] { "" }, out dataOut, out error));

                server.Stop();
                server.Start();
                COMException refused = Assert.Throws<COMException>(() => ((Midas.IAppServer)component).AS_GetRecords("recovery", -1, out recsOut, 0, "", ref parameters, ref ownerData));
                Assert.Equal("A user is needed to log in", refused.Message);
            }
        }

        [Fact]
        public void WithTheServerGone_LoginReturnsTheErrorAndGenericThrows()
        {
            using (Server server = new Server())
            {
                IKNmPectr login = server.Login("ana"), generic = server.Login("ana");
                object dataOut;
                string error;

                server.Stop();
                // With no server, ProgramLogin is expected to report failure through its return
                // value and error text, while Generic is expected to throw.
                Assert.Equal(1, login.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.NotEmpty(error);

                COMException gone = Assert.Throws<COMException>(() => generic.Generic(new object[] { "x" }, out dataOut));
                Assert.Contains("El tiempo de inactividad ha sido superado", gone.Message);
            }
        }
    }
}
