using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmConchBD;
using KNmConchWCF;
using Xunit;

namespace KNmConchBD.Tests
{
    // Each test hosts the stand-in server on one localhost port and drives a logged-in KNmConch.
    public class KNmConchTests : IDisposable
    {
        const string Server = "localhost:8531", Name = "KNmConchWCF";
        /// <summary>
        /// The field initializer runs before the constructor body, so the host is listening before
        /// Set_Appserver and the login. xUnit builds a new instance for each test, which gives each
        /// test a fresh host.
        /// </summary>
        ServiceHost host = Service.Open(Server, Name);
        readonly KNmConch conch = new KNmConch();
        /// <summary>
        /// owner is never assigned, so every ref OwnerData goes out as null, which is why the
        /// expected Service.Last texts end in "null".
        /// </summary>
        object data, owner;
        string error;

        public KNmConchTests()
        {
            conch.Set_Appserver(Server, Name);
            // The result is not checked. Both values are non-empty, so the stub returns 0 and
            // stores the user for this session.
            conch.ProgramLogin(new object[] { "ana", "clave" }, out data, out error);
        }

        public void Dispose()
        {
            conch.Dispose();
            host.Close();
        }

        /// <summary>
        /// Closing the host ends the session, and the new host serves the next call with a new
        /// Service whose user is null. Without a new login, any call except ProgramLogin and
        /// BuscarFechaServidor then faults.
        /// </summary>
        void DropSession()
        {
            host.Close();
            host = Service.Open(Server, Name);
        }

        [Fact]
        public void ProgramLogin_ReturnsUserOrError()
        {
            // A second KNmConch gets its own session, so the two logins here don't touch the
            // fixture's logged-in client.
            KNmConch other = new KNmConch();
            other.Set_Appserver(Server, Name);
            Assert.Equal(0, other.ProgramLogin(new object[] { "luis", "x" }, out data, out error));
            Assert.Equal(new object[] { "luis" }, data);
            // An empty password makes the stub return 1 with its error text.
            Assert.Equal(1, other.ProgramLogin(new object[] { "luis", "" }, out data, out error));
            Assert.Equal("Usuario o clave vacios", error);
        }

        [Fact]
        public void AS_GetRecords_SendsParamsAndResetsThem()
        {
            int recs;
            // The stub reports RecsOut as Params.Length and encodes the text
            // "provider|command|params". Here Text gives ["a", 7]: the string is quoted and the
            // int is printed invariantly, and the length is 2.
            object param = new object[] { "a", 7 };
            object packet = conch.AS_GetRecords("Nomina", -1, out recs, 0, "SELECT 1", ref param, ref owner);
            Assert.Equal("Nomina|SELECT 1|[\"a\", 7]", Encoding.UTF8.GetString((byte[])packet));
            Assert.Equal(2, recs);
            // After the call, the ref Params is expected to come back as an empty string instead
            // of the array.
            Assert.Equal("", param);
        }

        [Fact]
        public void AS_ApplyUpdates_NullReplyBecomesDBNull()
        {
            int errors;
            // The stub's AS_ApplyUpdates returns null, so this asserts that KNmConch turns a null
            // reply into DBNull.Value.
            Assert.Equal(DBNull.Value, conch.AS_ApplyUpdates("Nomina", "delta", 0, out errors, ref owner));
            Assert.Equal(0, errors);
            Assert.Equal("AS_ApplyUpdates(\"Nomina\", \"delta\", 0, null)", Service.Last);
        }

        [Fact]
        public void AS_DataRequest_SendsData()
        {
            Assert.Equal(2, conch.AS_DataRequest("Nomina", new object[] { "x", "y" }));
        }

        [Fact]
        public void AS_GetProviderNames_ListsUsedProviders()
        {
            // The stub adds providers per session in order of first use, and ProgramLogin doesn't
            // add any. Only these two calls count, giving "Nomina,Cargos".
            conch.AS_GetParams("Nomina", ref owner);
            conch.AS_DataRequest("Cargos", new object[] { "x" });
            Assert.Equal("Nomina,Cargos", conch.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_ReachesService()
        {
            Assert.Equal("Nomina", conch.AS_GetParams("Nomina", ref owner));
        }

        [Fact]
        public void AS_RowRequest_ReturnsRow()
        {
            Assert.Equal("fila", conch.AS_RowRequest("Nomina", "fila", 1, ref owner));
        }

        [Fact]
        public void AS_Execute_ReachesService()
        {
            object param = "p";
            conch.AS_Execute("Nomina", "DELETE", ref param, ref owner);
            Assert.Equal("AS_Execute(\"Nomina\", \"DELETE\", \"p\", null)", Service.Last);
        }

        [Fact]
        public void Generic_ReturnsServiceAnswer()
        {
            Assert.Equal(2, conch.Generic(new object[] { "a", "b" }, out data));
            Assert.Equal(new object[] { "a", "b" }, data);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsServerClock()
        {
            Assert.InRange(conch.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesService()
        {
            conch.ActualizarSalidas("NM001");
            Assert.Equal("ActualizarSalidas(\"NM001\")", Service.Last);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsServiceAnswer()
        {
            conch.BuscarPathProgramaArreglo(new object[] { "NM001" }, "p", "A", "ana", out data);
            Assert.Equal(new object[] { "NM001" }, data);
        }

        [Fact]
        public void GenerarRMT_ReturnsCount()
        {
            Assert.Equal(3, conch.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_ReachesService()
        {
            conch.AsignaEmpresa(new object[] { "E1" });
            Assert.Equal("AsignaEmpresa([\"E1\"])", Service.Last);
        }

        [Fact]
        public void EjecutarSQL_ReturnsServiceAnswer()
        {
            Assert.Equal(1, conch.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            // The class Dispose disposes conch a second time after this test, so that second call
            // must not throw either.
            conch.Dispose();
            Assert.Throws<COMException>(() => conch.GenerarRMT(new object[] { "a" }));
        }

        [Fact]
        public void CallBeforeSetAppserver_FailsWithWrappedNullReference()
        {
            // No Set_Appserver means no channel exists. The expected COMException text names the
            // NullReferenceException it wraps.
            COMException e = Assert.Throws<COMException>(() => new KNmConch().BuscarFechaServidor());
            Assert.Contains("NullReferenceException", e.Message);
        }

        [Fact]
        public void ServiceFault_ReachesCallerWithItsText()
        {
            // This client never logs in, so the stub's Call throws its FaultException. The test
            // expects its text to be the COMException message unchanged.
            KNmConch other = new KNmConch();
            other.Set_Appserver(Server, Name);
            Assert.Equal("No hay una sesion iniciada", Assert.Throws<COMException>(() => other.GenerarRMT(new object[] { "a" })).Message);
        }

        [Fact]
        public void DBNullAndSingleValues_AreSentAsArrays()
        {
            int recs;
            object param = DBNull.Value;
            // A null CommandText is expected to arrive as "" and a DBNull param as [""]. The next
            // call shows that a single value "uno" arrives as ["uno"].
            conch.AS_GetRecords("Nomina", -1, out recs, 0, null, ref param, ref owner);
            Assert.Equal("AS_GetRecords(\"Nomina\", -1, 0, \"\", [\"\"], null)", Service.Last);
            Assert.Equal("", param);
            param = "uno";
            conch.AS_GetRecords("Nomina", -1, out recs, 0, "", ref param, ref owner);
            Assert.Equal("AS_GetRecords(\"Nomina\", -1, 0, \"\", [\"uno\"], null)", Service.Last);
            conch.AS_DataRequest("Nomina", DBNull.Value);
            Assert.Equal("AS_DataRequest(\"Nomina\", [\"\"])", Service.Last);
            conch.Generic(DBNull.Value, out data);
            Assert.Equal("Generic([\"\"])", Service.Last);
        }

        [Fact]
        public void NonArray_IsUnwrappedInDataRequestAndWrappedInLogin()
        {
            // A non-array Data is expected to fail with InvalidCastException, not COMException,
            // while ProgramLogin with a non-array gives a COMException.
            Assert.Throws<InvalidCastException>(() => conch.AS_DataRequest("Nomina", "x"));
            Assert.Throws<COMException>(() => conch.ProgramLogin("x", out data, out error));
        }

        [Fact]
        public void DroppedSession_RetriesAfterLoggingInAgain()
        {
            DropSession();
            int recs;
            object param = "uno";
            // After the drop, the stub would fault for lack of a login. The expected packet shows
            // that KNmConch logs in again and repeats the call.
            object packet = conch.AS_GetRecords("Nomina", -1, out recs, 0, "SELECT 1", ref param, ref owner);
            Assert.Equal("Nomina|SELECT 1|[\"uno\"]", Encoding.UTF8.GetString((byte[])packet));
            DropSession();
            Assert.Equal(1, conch.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            DropSession();
            // The stub's BuscarFechaServidor needs no login, so the expected text does not come
            // from the stub's Call fault.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => conch.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void DroppedSession_WithRefusedLogin_FailsWithLoginText()
        {
            // The refused login leaves the stub's current session logged in as before. Only after
            // the drop, when the client logs in again, does the refusal surface, with the login's
            // error text as the message.
            conch.ProgramLogin(new object[] { "ana", "" }, out data, out error);
            DropSession();
            Assert.Equal("Usuario o clave vacios", Assert.Throws<COMException>(() => conch.EjecutarSQL(new object[] { "x" }, out data, out error)).Message);
        }
    }
}
