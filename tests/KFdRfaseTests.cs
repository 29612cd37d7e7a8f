/*
 * Runs every KFdRfase member against AppServerService hosted in the test process, so each call
 * crosses a real net.tcp channel. xUnit builds ServerFixture once for the class, opening the
 * shared host before the first test and closing it after the last. Each test logs in through
 * Connect and checks the line the server echoes back, which names the call, the session's user and
 * the arguments as they arrived. Calls that return nothing are checked through ServerLog, and the
 * lost-session test uses its own host on another port so aborting it leaves the shared one
 * running.
 */
namespace KFdRfaseBD.Tests
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    using AppServer;
    using Midas;
    using Xunit;

    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// Opened in the field initializer, so the host listens as soon as xUnit creates the
        /// fixture.
        /// </summary>
        public readonly ServiceHost Host = AppServerService.Open(KFdRfaseTests.Server, "KFdRfaseWCF");

        public void Dispose()
        {
            Host.Close();
        }
    }

    /// <summary>
    /// Each call of KFdRfase against the stand-in application server hosted in this process.
    /// </summary>
    public class KFdRfaseTests : IClassFixture<ServerFixture>
    {
        public const string Server = "localhost:18523";
        private static readonly object[] Items = { "10", "20" };
        /// <summary>
        /// ownerData starts as "o" so it shows up as "o" in the echoed lines; xUnit's new instance
        /// per test keeps data, error and count from carrying over.
        /// </summary>
        private object ownerData = "o", data;
        private string error;
        private int count;

        private KFdRfase Connect(string server = Server)
        {
            KFdRfase kactus = new KFdRfase();
            kactus.Set_Appserver(server, "KFdRfaseWCF");
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            return kactus;
        }

        // What the server prints while the call runs.
        private static string ServerLog(Action call)
        {
            // The host writes to Console in this same process, so swapping Console.Out captures
            // its lines; the finally restores the console even when the call throws.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                call();
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString();
        }

        [Fact]
        public void ProgramLogin_GivesTheSessionOrTheServersRefusal()
        {
            KFdRfase kactus = Connect();
            // data still holds the output of the login done in Connect.
            Assert.Equal("ana", ((object[])data)[0]);
            Assert.IsType<DateTime>(((object[])data)[1]);
            // A second login on the same channel with an empty password gets code 1 and the
            // missing-password message.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana", "" }, out data, out error));
            Assert.Equal("Falta la contraseña", error);
        }

        [Fact]
        public void AS_GetProviderNames_ReachesTheSession()
        {
            // No arguments and no company give the user in brackets followed by one trailing
            // space.
            Assert.Equal("AS_GetProviderNames [ana] ", ((IAppServer)Connect()).AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_SendsProviderAndOwnerData()
        {
            Assert.Equal("AS_GetParams [ana] \"P\" \"o\"", ((IAppServer)Connect()).AS_GetParams("P", ref ownerData));
        }

        [Fact]
        public void AS_GetRecords_SendsTheRequestAndHandsBackEmptyParams()
        {
            object parameters = Items;
            object result = ((IAppServer)Connect()).AS_GetRecords("P", 2, out count, 0, "SELECT", ref parameters, ref ownerData);
            Assert.Equal("AS_GetRecords [ana] \"P\" 2 0 \"SELECT\" {\"10\", \"20\"} \"o\"", result);
            // The server sets RecsOut to Count, so count is 2, and after the call parameters holds
            // an empty string instead of the array sent.
            Assert.Equal(2, count);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_DataRequest_SendsTheData()
        {
            Assert.Equal("AS_DataRequest [ana] \"P\" {\"10\", \"20\"}", ((IAppServer)Connect()).AS_DataRequest("P", Items));
        }

        [Fact]
        public void AS_RowRequest_SendsTheRow()
        {
            Assert.Equal("AS_RowRequest [ana] \"P\" \"10\" 1 \"o\"", ((IAppServer)Connect()).AS_RowRequest("P", "10", 1, ref ownerData));
        }

        [Fact]
        public void AS_ApplyUpdates_GivesDBNullForANullResult_And_AS_ExecuteReachesTheServer()
        {
            IAppServer midas = Connect();
            // The server answers null, which reaches the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, midas.AS_ApplyUpdates("P", "delta", 0, out count, ref ownerData));
            Assert.Equal(0, count);
            object parameters = "10";
            // AS_Execute returns nothing, so the server's printed line is the only evidence of
            // what arrived.
            Assert.Contains("AS_Execute [ana] \"P\" \"EXECUTE\" \"10\" \"o\"", ServerLog(() => midas.AS_Execute("P", "EXECUTE", ref parameters, ref ownerData)));
        }

        [Fact]
        public void Generic_CountsAndHandsBackTheItems()
        {
            Assert.Equal(2, Connect().Generic(Items, out data));
            Assert.Equal(Items, data);
        }

        [Fact]
        public void BuscarFechaServidor_GivesTheServersDate()
        {
            // The server returns its own DateTime.Now on the same machine, so a minute either side
            // allows for the time the call takes.
            Assert.InRange(Connect().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_SendsTheProgramCode()
        {
            KFdRfase kactus = Connect();
            Assert.Contains("ActualizarSalidas [ana] \"PROG01\"", ServerLog(() => kactus.ActualizarSalidas("PROG01")));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_HandsBackTheItems()
        {
            Connect().BuscarPathProgramaArreglo(Items, "", "U", "ana", out data);
            Assert.Equal(Items, data);
        }

        [Fact]
        public void GenerarRMT_CountsTheItems()
        {
            Assert.Equal(2, Connect().GenerarRMT(Items));
        }

        [Fact]
        public void AsignaEmpresa_SendsTheCompany()
        {
            KFdRfase kactus = Connect();
            // The line is printed before the company is stored, so it still shows [ana]; calls
            // after it would show [ana@{"E01"}].
            Assert.Contains("AsignaEmpresa [ana] {\"E01\"}", ServerLog(() => kactus.AsignaEmpresa(new object[] { "E01" })));
        }

        [Fact]
        public void EjecutarSQL_GivesTheResultOrTheServersError()
        {
            KFdRfase kactus = Connect();
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out data, out error));
            Assert.Equal("La sentencia SQL está vacía", error);
        }

        [Fact]
        public void Dispose_ClosesTheChannel_AndIgnoresOneNeverConnected()
        {
            KFdRfase kactus = Connect();
            kactus.Dispose();
            // After Dispose the call fails as COMException, and a KFdRfase never given a server
            // disposes without throwing.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            new KFdRfase().Dispose();
        }

        [Fact]
        public void AS_GetRecords_SendsNullCommandTextAsEmpty_AndParamsAlwaysAsAnArray()
        {
            IAppServer midas = Connect();
            object parameters = DBNull.Value;
            // Expected: Options 0, a null CommandText arriving as "", DBNull Params arriving as
            // {""}, then OwnerData "o"; next, a boxed 5 arrives as {5}, unquoted because it stays
            // a number.
            Assert.Contains("0 \"\" {\"\"} \"o\"", (string)midas.AS_GetRecords("P", 1, out count, 0, null, ref parameters, ref ownerData));
            parameters = 5;
            Assert.Contains("{5}", (string)midas.AS_GetRecords("P", 1, out count, 0, "", ref parameters, ref ownerData));
        }

        [Fact]
        public void DBNullDataIsSentAsOneEmptyString()
        {
            KFdRfase kactus = Connect();
            // DBNull.Value as data reaches the server as a one-element array holding an empty
            // string, so Generic counts 1.
            Assert.Equal("AS_DataRequest [ana] \"P\" {\"\"}", kactus.AS_DataRequest("P", DBNull.Value));
            Assert.Equal(1, kactus.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void ACallBeforeLogin_GivesTheFaultReasonAlone()
        {
            KFdRfase kactus = new KFdRfase();
            kactus.Set_Appserver(Server, "KFdRfaseWCF");
            COMException e = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            // The message is the fault reason exactly, with no exception type name in front.
            Assert.Equal("BuscarFechaServidor: la sesión no ha ingresado (ProgramLogin)", e.Message);
        }

        [Fact]
        public void ANonArrayInput_GivesTheTypeNameAndMessage_ButProgramLoginOnlyTheMessage()
        {
            KFdRfase kactus = Connect();
            // A string where an array is expected fails with a message that starts with the
            // exception's type name, while ProgramLogin's message has no such prefix.
            COMException e = Assert.Throws<COMException>(() => kactus.GenerarRMT("10"));
            Assert.StartsWith("System.InvalidCastException", e.Message);
            e = Assert.Throws<COMException>(() => kactus.ProgramLogin("ana", out data, out error));
            Assert.False(e.Message.StartsWith("System."), e.Message);
        }

        [Fact]
        public void ALostSession_GivesTheTimeoutMessage_AndANewLoginWorks()
        {
            const string server = "localhost:18524";
            ServiceHost host = AppServerService.Open(server, "KFdRfaseWCF");
            KFdRfase kactus = Connect(server);
            // Aborting and reopening the host on the same address drops the session the client's
            // channel belonged to.
            host.Abort();
            host = AppServerService.Open(server, "KFdRfaseWCF");
            try
            {
                COMException e = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
                // The type name and the session-expired text are joined with no separator; after
                // Set_Appserver and a new login, the same object works again.
                Assert.Equal("System.TimeoutExceptionSu Sesión ha expirado, por favor ingrese nuevamente", e.Message);
                kactus.Set_Appserver(server, "KFdRfaseWCF");
                Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
                Assert.Equal(2, kactus.GenerarRMT(Items));
            }
            finally
            {
                host.Close();
            }
        }
    }
}
