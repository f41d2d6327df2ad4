using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmAcArbBD.Tests
{
    public class KNmAcArbTests : IClassFixture<AppServerHost>
    {
        private readonly AppServerHost server;

        public KNmAcArbTests(AppServerHost server)
        {
            this.server = server;
        }

        #region Connect and log in

        [Fact]
        public void ProgramLogin_LogsInAndReturnsServerOutput()
        {
            KNmAcArb client = server.Connect();
            object dataOut;
            string error;

            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal("", error);
            object[] output = (object[])dataOut;
            Assert.Equal("ana", output[0]);
            Assert.False(string.IsNullOrEmpty((string)output[1]));
        }

        [Fact]
        public void ProgramLogin_EmptyUserReturnsOneWithReasonAndNonArrayThrows()
        {
            KNmAcArb client = server.Connect();
            object dataOut;
            string error;

            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario no informado", error);
            // A string where an array is expected gives a COMException instead of a result code.
            Assert.Throws<COMException>(() => client.ProgramLogin("ana", out dataOut, out error));
        }

        #endregion

        #region Facade calls

        [Fact]
        public void FacadeCalls_ReachTheServerAndTheirAnswersComeBack()
        {
            KNmAcArb client = server.Client("facade");
            object[] input = { "a", 2 };
            object dataOut;
            string error;

            Assert.Equal(2, client.Generic(input, out dataOut));
            Assert.Equal(input, (object[])dataOut);
            Assert.Equal(2, client.GenericMethod(input, out dataOut, out error));
            Assert.Equal(input, (object[])dataOut);
            Assert.Equal(2, client.EjecutarSQL(input, out dataOut, out error));
            Assert.Equal(input, (object[])dataOut);
            Assert.Equal(2, client.Progreso(input, out dataOut, out error));
            Assert.Equal(input, (object[])dataOut);
            Assert.Equal(2, client.Procesar(input, out dataOut, out error));
            Assert.Equal(input, (object[])dataOut);
            Assert.Equal("", error);
            Assert.Equal(2, client.GenerarRMT(input));

            client.BuscarPathProgramaArreglo(new object[] { "NMP01" }, "?x", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "A/ana/NMP01?x" }, (object[])dataOut);
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            client.ActualizarSalidas("SAL42");
            client.AsignaEmpresa(new object[] { "EMP42" });
            // These two calls return nothing, so the printed line is the only proof they arrived;
            // strings are printed in quotes and arrays in brackets.
            Assert.Contains("ActualizarSalidas \"SAL42\"", server.Calls.ToString());
            Assert.Contains("AsignaEmpresa [\"EMP42\"]", server.Calls.ToString());
        }

        [Fact]
        public void Generic_DBNullGoesAsOneEmptyString()
        {
            KNmAcArb client = server.Client("facade");
            object dataOut;

            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        #endregion

        #region Provider calls

        [Fact]
        public void ApplyUpdatesThenGetRecords_ReturnsTheStoredPacket()
        {
            KNmAcArb client = server.Client("provider");
            byte[] packet = { 1, 2, 3 };
            int count;
            object ownerData = "";
            object parameters = new object[] { "p" };

            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clientes", packet, -1, out count, ref ownerData));
            Assert.Equal(0, count);
            // Same session, so the stored packet comes back with RecsOut 1, and the ref parameters
            // come back as sent.
            Assert.Equal(packet, client.AS_GetRecords("Clientes", -1, out count, 0, "c", ref parameters, ref ownerData));
            Assert.Equal(1, count);
            Assert.Equal(new object[] { "p" }, parameters);
        }

        [Fact]
        public void GetRecords_NullCommandTextGoesEmptyAndDBNullParamsAsOneEmptyString()
        {
            KNmAcArb client = server.Client("provider");
            int count;
            object ownerData = "";
            object parameters = DBNull.Value;

            // Nothing is stored under "Vacio", so the answer is null. The printed line shows the
            // null CommandText arriving as "" and DBNull parameters as [""], and that array is
            // written back into parameters.
            Assert.Null(client.AS_GetRecords("Vacio", 7, out count, 0, null, ref parameters, ref ownerData));
            Assert.Contains("AS_GetRecords \"Vacio\" 7 0 \"\" [\"\"]", server.Calls.ToString());
            Assert.Equal(new object[] { "" }, parameters);
        }

        [Fact]
        public void OtherProviderCalls_AnswerFromTheSession()
        {
            KNmAcArb client = server.Client("provider");
            int count;
            object ownerData = "";
            object parameters = "p1";

            client.AS_ApplyUpdates("Nomina", new byte[] { 9 }, -1, out count, ref ownerData);
            client.AS_Execute("Nomina", "cmd", ref parameters, ref ownerData);
            // Only "Nomina" was stored in this client's session, so the sorted, comma-joined list
            // holds just that name.
            Assert.Equal("Nomina", client.AS_GetProviderNames());
            // AS_Execute kept "p1" as Nomina's parameters.
            Assert.Equal("p1", client.AS_GetParams("Nomina", ref ownerData));
            // The row is ignored; the answer is the packet stored by AS_ApplyUpdates.
            Assert.Equal(new byte[] { 9 }, client.AS_RowRequest("Nomina", "fila", 0, ref ownerData));
            // Items are formatted and joined: "a" in quotes and 1 as is give "\"a\",1"; DBNull
            // arrives as {""} and gives "\"\"".
            Assert.Equal("\"a\",1", client.AS_DataRequest("Nomina", new object[] { "a", 1 }));
            Assert.Equal("\"\"", client.AS_DataRequest("Nomina", DBNull.Value));
        }

        #endregion

        #region Reconnect

        [Fact]
        public void Progreso_RetriesOnANewSessionWithTheLoginReplayed()
        {
            KNmAcArb client = server.Client("reconecta");
            object dataOut;
            string error;
            // After the restart the new service instance has no user. Progreso can echo {"q"} with
            // count 1 only if the client opened a new session and logged in again as "reconecta".
            server.Restart();

            Assert.Equal(1, client.Progreso(new object[] { "q" }, out dataOut, out error));
            Assert.Equal(new object[] { "q" }, (object[])dataOut);
        }

        /// <summary>
        /// Mono reports the first call after the drop as a timeout. A write that times out may
        /// already have been applied, so it is reported with the inactivity message, not sent again.
        /// </summary>
        [Fact]
        public void Writes_AreNotRetriedAfterATimeoutAndThrow()
        {
            KNmAcArb updates = server.Client("reconecta");
            KNmAcArb sql = server.Client("reconecta");
            // Three clients, so for each write the call under test is the first one after the
            // drop, the one reported as a timeout.
            KNmAcArb execute = server.Client("reconecta");
            int count;
            object dataOut;
            string error;
            object parameters = "";
            object ownerData = "";
            server.Restart();

            Assert.EndsWith("ingrese nuevamente", Assert.Throws<COMException>(() => updates.AS_ApplyUpdates("Nuevo", new byte[] { 5 }, -1, out count, ref ownerData)).Message);
            Assert.EndsWith("ingrese nuevamente", Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "q" }, out dataOut, out error)).Message);
            Assert.EndsWith("ingrese nuevamente", Assert.Throws<COMException>(() => execute.AS_Execute("Nomina", "cmd", ref parameters, ref ownerData)).Message);
        }

        [Fact]
        public void Procesar_ReturnsZeroWithTheMessage()
        {
            KNmAcArb client = server.Client("reconecta");
            object dataOut;
            string error;
            server.Restart();

            // Unlike Progreso, Procesar after the drop is expected to answer 0, with output 0 and
            // a non-empty message, instead of echoing the input.
            Assert.Equal(0, client.Procesar(new object[] { "q" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.False(string.IsNullOrEmpty(error));
        }

        #endregion

        #region Errors

        [Fact]
        public void CallBeforeSetAppserver_ThrowsCOMException()
        {
            // Without Set_Appserver there is no channel, and the exception is expected as a
            // COMException whose text starts with the original exception's type name.
            COMException ex = Assert.Throws<COMException>(() => new KNmAcArb().GenerarRMT(new object[0]));
            Assert.StartsWith("System.NullReferenceException", ex.Message);
        }

        [Fact]
        public void CallWithoutLogin_ThrowsCOMExceptionWithTheFaultMessage()
        {
            KNmAcArb client = server.Connect();

            COMException ex = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Contains("ProgramLogin", ex.Message);
        }

        #endregion

        #region Dispose

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KNmAcArb client = server.Client("cierra");
            client.Dispose();

            // After Dispose any call is expected to fail with COMException.
            Assert.Throws<COMException>(() => client.GenerarRMT(new object[0]));
        }

        /// <summary>
        /// Mono leaves the channel Opened after the drop where .NET Framework faults it, so here
        /// Dispose closes a channel whose connection is gone.
        /// </summary>
        [Fact]
        public void Dispose_AfterADroppedConnectionAndBeforeSetAppserver_DoesNotThrow()
        {
            KNmAcArb client = server.Client("cierra");
            object parameters = "";
            object ownerData = "";
            server.Restart();
            // This call fails because the connection is gone.
            Assert.Throws<COMException>(() => client.AS_Execute("Nomina", "cmd", ref parameters, ref ownerData));

            // Neither Dispose may throw: not on this client's dead connection, nor on a client
            // never pointed at a server. An exception would fail the test, so no assertion is
            // needed.
            client.Dispose();
            new KNmAcArb().Dispose();
        }

        #endregion
    }
}
