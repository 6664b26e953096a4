using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusGateway.Midas;
using Xunit;

namespace KactusGateway.Tests
{
    // Goes through AppServerComAdapter as a VB6 program does, against the stand-in server.
    public class AppServerComAdapterTests : IClassFixture<KactusServerFixture>
    {
        /// <summary>
        /// One fixture instance serves all tests in the class; its Port stays the same across Stop
        /// and Start, so adapters made before a restart still reach the new process.
        /// </summary>
        private readonly KactusServerFixture server;

        public AppServerComAdapterTests(KactusServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Asserts both the 0 result and that the server echoes the user name back as the single
        /// element of dataOut.
        /// </summary>
        private AppServerComAdapter Login(string user)
        {
            AppServerComAdapter adapter = new AppServerComAdapter();
            adapter.Set_Appserver("localhost", this.server.Port);
            object dataOut;
            string error;
            Assert.Equal(0, adapter.ProgramLogin(new object[] { user, "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { user }, (object[])dataOut);
            return adapter;
        }

        [Fact]
        public void ProgramLoginOpensTheSession()
        {
            this.Login("ana");
        }

        [Fact]
        public void BuscarFechaServidorAnswersTheServersDate()
        {
            DateTime date = this.Login("ana").BuscarFechaServidor();
            // The stub returns its own DateTime.Now on the same machine, so a one-minute window on
            // either side absorbs the time the call takes.
            Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ProgramLoginWithAnEmptyUserIsRefused()
        {
            AppServerComAdapter adapter = new AppServerComAdapter();
            adapter.Set_Appserver("localhost", this.server.Port);
            object dataOut;
            string error;
            Assert.Equal(1, adapter.ProgramLogin(new object[] { "", "clave" }, out dataOut, out error));
            Assert.Contains("Usuario vacio", error);
        }

        [Fact]
        public void ACallBeforeProgramLoginIsAComExceptionWithTheServersText()
        {
            AppServerComAdapter adapter = new AppServerComAdapter();
            adapter.Set_Appserver("localhost", this.server.Port);
            object dataOut;
            // Without a session the server's fault reaches the caller as a COMException whose
            // message still carries the server's text, which names ProgramLogin.
            COMException ex = Assert.Throws<COMException>(() => adapter.Generic(new object[] { "x" }, out dataOut));
            Assert.Contains("ProgramLogin", ex.Message);
        }

        [Fact]
        public void ApplyUpdatesThenGetRecordsAndRowRequest()
        {
            IAppServer midas = this.Login("ana");
            int errorCount, recsOut;
            object ownerData = null, parameters = new object[] { "ana" };
            object answer = midas.AS_ApplyUpdates("Nomina", new object[] { new object[] { 1, "ana" }, new object[] { 2, "luis" } }, 0, out errorCount, ref ownerData);
            // The server's answer here is null, and the adapter hands it to the caller as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, answer);
            // With two rows stored and a count of 1, RecsOut is min(1, 2) = 1, so only the first
            // row comes back.
            object records = midas.AS_GetRecords("Nomina", 1, out recsOut, 0, "SELECT", ref parameters, ref ownerData);
            Assert.Equal(new object[] { new object[] { 1, "ana" } }, (object[])records);
            Assert.Equal(1, recsOut);
            // Row numbers are 1-based: row 2 is the second element added, {2, "luis"}.
            Assert.Equal(new object[] { 2, "luis" }, (object[])midas.AS_RowRequest("Nomina", 2, 0, ref ownerData));
            // Provider names arrive as one comma-joined string, so it is split before checking.
            Assert.Contains("Nomina", ((string)midas.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void ExecuteThenGetParamsAndDataRequestWithNull()
        {
            IAppServer midas = this.Login("ana");
            object ownerData = null, parameters = new object[] { "ana", 7 };
            midas.AS_Execute("Cargos", "UPDATE", ref parameters, ref ownerData);
            Assert.Equal(new object[] { "ana", 7 }, (object[])midas.AS_GetParams("Cargos", ref ownerData));
            // The stub returns its Data argument unchanged, so this shows what the adapter sends
            // for DBNull.Value: a one-element array holding an empty string.
            Assert.Equal(new object[] { "" }, (object[])midas.AS_DataRequest("Cargos", DBNull.Value));
        }

        [Fact]
        public void GenericAnswersWhatItWasSent()
        {
            object dataOut;
            Assert.Equal(0, this.Login("ana").Generic(new object[] { "ana", 3 }, out dataOut));
            Assert.Equal(new object[] { "ana", 3 }, (object[])dataOut);
        }

        [Fact]
        public void AsignaEmpresaIsSeenThroughEjecutarSQL()
        {
            AppServerComAdapter adapter = this.Login("ana");
            object dataOut;
            string error;
            adapter.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, adapter.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // The company set by AsignaEmpresa stays with the session and comes back as the second
            // element of EjecutarSQL's answer.
            Assert.Equal(new object[] { "SELECT 1", "EMP01" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMTCountsItsData()
        {
            Assert.Equal(3, this.Login("ana").GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void BuscarPathProgramaArregloAnswersAPathAProgram()
        {
            AppServerComAdapter adapter = this.Login("ana");
            object dataOut;
            adapter.BuscarPathProgramaArreglo(new object[] { "NMNOMINA" }, "P1", "U", "ana", out dataOut);
            // The stub joins each program code and pStParams with "/", one string per program.
            Assert.Equal(new object[] { "NMNOMINA/P1" }, (object[])dataOut);
        }

        [Fact]
        public void ProcesarThenProgresoRisesToOneHundred()
        {
            AppServerComAdapter adapter = this.Login("ana");
            object process, progress;
            string error;
            Assert.Equal(0, adapter.procesar(new object[] { "ana" }, out process, out error));
            int percent = 0;
            while (percent < 100)
            {
                Assert.Equal(0, adapter.progreso(process, out progress, out error));
                // Each progreso call adds 25 up to a cap of 100, giving 25, 50, 75, 100; requiring
                // a strict rise also keeps the loop from spinning if the percent stalls.
                Assert.True((int)((object[])progress)[1] > percent);
                percent = (int)((object[])progress)[1];
            }
        }

        [Fact]
        public void AfterARestartApplyUpdatesAndEjecutarSQLLogInAgainWhileGenericFails()
        {
            // Two adapters with different users hold two separate sessions on the same server.
            AppServerComAdapter first = this.Login("ana");
            AppServerComAdapter second = this.Login("luis");
            // Killing and restarting leaves a process that knows neither session and has empty
            // tables.
            this.server.Stop();
            this.server.Start();

            object dataOut, ownerData = null;
            string error;
            int errorCount;
            // Generic on a lost session is not retried and fails with the asserted text.
            COMException ex = Assert.Throws<COMException>(() => first.Generic(new object[] { "x" }, out dataOut));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            // The same adapter then gets AS_ApplyUpdates through, and second gets EjecutarSQL
            // through, with no explicit call to ProgramLogin.
            Assert.Equal(DBNull.Value, first.AS_ApplyUpdates("Reinicio", new object[] { new object[] { 1 } }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, second.EjecutarSQL(new object[] { "SELECT 2" }, out dataOut, out error));
            Assert.Equal("SELECT 2", ((object[])dataOut)[0]);
        }

        [Fact]
        public void ATimedOutApplyUpdatesOrEjecutarSQLIsNotSentAgain()
        {
            AppServerComAdapter first = this.Login("ana");
            AppServerComAdapter second = this.Login("luis");
            foreach (AppServerComAdapter adapter in new[] { first, second })
            {
                // Reads the adapter's private field "com" by reflection and lowers the channel's
                // OperationTimeout to one second, so calls to the paused server fail quickly.
                object channel = typeof(AppServerComAdapter).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adapter);
                ((IContextChannel)channel).OperationTimeout = TimeSpan.FromSeconds(1);
            }
            // Pause freezes the server process: the connection stays open but no reply comes.
            this.server.Pause();
            try
            {
                object dataOut, ownerData = null;
                string error;
                int errorCount;
                // Both write calls time out after one second and surface as COMException with the
                // same text as a lost session.
                COMException ex = Assert.Throws<COMException>(() => first.AS_ApplyUpdates("Lenta", new object[] { new object[] { 1 } }, 0, out errorCount, ref ownerData));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
                ex = Assert.Throws<COMException>(() => second.EjecutarSQL(new object[] { "INSERT" }, out dataOut, out error));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            }
            finally
            {
                // Mono's listener holds the next connection for a minute after a call whose client has gone: start it afresh.
                this.server.Stop();
                // Stop's Kill also ends the frozen process, because SIGKILL takes effect on a
                // stopped process; Start then listens again on the same port.
                this.server.Start();
            }
        }
    }
}
