// Pruebas de KNmceseg como lo llama el programa cliente, contra el stand-in del servidor Kactus
// hospedado en este proceso en un puerto libre de localhost.
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmcesegBD;
using KNmcesegServer;
using Xunit;

namespace KNmcesegBD.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own port, its own host and
    /// its own KNmceseg, and Dispose aborts that host afterwards.
    /// </summary>
    public class PruebasKNmceseg : IDisposable
    {
        private readonly int inPuerto;
        private ServiceHost host;
        private readonly KNmceseg objKNmceseg = new KNmceseg();
        /// <summary>
        /// Starts as "owner" so AS_GetParams can show it forwarded unchanged; calls that take it by
        /// ref may overwrite it for later asserts in the same test.
        /// </summary>
        private object objOwner = "owner";

        public PruebasKNmceseg()
        {
            // Binding to port 0 makes the OS choose a free loopback port, which is read back and
            // then released so the service host can open it.
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            inPuerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            host = ServidorKNmceseg.Abrir(inPuerto);
            // The service name must match the KNmcesegWCF path that Abrir puts in its endpoint
            // address.
            objKNmceseg.Set_Appserver("localhost:" + inPuerto, "KNmcesegWCF");
        }

        public void Dispose()
        {
            host.Abort();
        }

        private int Ingresar(string pStUsuario, out object pDataOUT, out string pStError)
        {
            return objKNmceseg.ProgramLogin(new object[] { pStUsuario, "clave" }, out pDataOUT, out pStError);
        }

        private object[] Ingresar()
        {
            object objDatos;
            string stError;
            Assert.Equal(0, Ingresar("ana", out objDatos, out stError));
            return (object[])objDatos;
        }

        /// <summary>
        /// Closing the host ends the client's session, so a reopened host on the same port starts
        /// with no user, company or stored rows.
        /// </summary>
        private void Reiniciar()
        {
            host.Close();
            host = ServidorKNmceseg.Abrir(inPuerto);
        }

        #region Trabajos
        [Fact]
        public void ProgramLogin_Ingresa()
        {
            Assert.Equal(new object[] { "ana" }, Ingresar());
        }

        [Fact]
        public void AS_ApplyUpdates_Y_AS_GetRecords_DelMismoProveedor()
        {
            int inErrores, inRegistros;
            object objParams = new object[] { "a", "b" };
            // The server returns null here; the test expects KNmceseg to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, objKNmceseg.AS_ApplyUpdates("dspEmp", Encoding.UTF8.GetBytes("1;Ana"), 0, out inErrores, ref objOwner));
            Assert.Equal(0, inErrores);
            object objPaquete = objKNmceseg.AS_GetRecords("dspEmp", -1, out inRegistros, 0, "select", ref objParams, ref objOwner);
            Assert.Equal("1;Ana", Encoding.UTF8.GetString((byte[])objPaquete));
            Assert.Equal(1, inRegistros);
            // Example: CommandText "select" has length 6 and Params holds 2 elements joined as
            // "a,b", giving "6|2|a,b".
            Assert.Equal("6|2|a,b", objOwner);
            Assert.Equal("", objParams);
            // Only dspEmp is listed because the rows live in this session's server instance.
            Assert.Equal("dspEmp", objKNmceseg.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            Assert.Equal("dspEmp|owner", objKNmceseg.AS_GetParams("dspEmp", ref objOwner));
        }

        [Fact]
        public void AS_RowRequest()
        {
            Assert.Equal(new byte[] { 1, 2 }, objKNmceseg.AS_RowRequest("dspEmp", new byte[] { 1, 2 }, 3, ref objOwner));
            // The server puts RequestType into OwnerData, so the ref value turns from "owner" into
            // 3.
            Assert.Equal(3, objOwner);
        }

        [Fact]
        public void AS_DataRequest()
        {
            Assert.Equal("dspEmp|2|a,b", objKNmceseg.AS_DataRequest("dspEmp", new object[] { "a", "b" }));
        }

        [Fact]
        public void AS_Execute()
        {
            object objParams = "p";
            objKNmceseg.AS_Execute("dspEmp", "delete", ref objParams, ref objOwner);
            Assert.Equal("dspEmp|delete|p", objParams);
        }

        [Fact]
        public void Generic()
        {
            object objDatos;
            Assert.Equal(2, objKNmceseg.Generic(new object[] { "a", 1 }, out objDatos));
            Assert.Equal(new object[] { "a", 1 }, (object[])objDatos);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Assert.InRange(objKNmceseg.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_Y_BuscarPathProgramaArreglo()
        {
            object objDatos;
            objKNmceseg.ActualizarSalidas("KNM001");
            objKNmceseg.BuscarPathProgramaArreglo(new object[] { "nomina.exe" }, "/p", "A", "ana", out objDatos);
            // The path is code, backslash, program, space, params, space, then type and user with
            // no separator, so "A" and "ana" join into "Aana".
            Assert.Equal(new object[] { "KNM001\\nomina.exe /p Aana" }, (object[])objDatos);
        }

        [Fact]
        public void GenerarRMT()
        {
            Assert.Equal(3, objKNmceseg.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_Y_EjecutarSQL()
        {
            object objDatos;
            string stError;
            // Logging in first gives the session the user "ana" that EjecutarSQL returns as its
            // first element.
            Ingresar();
            objKNmceseg.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, objKNmceseg.EjecutarSQL(new object[] { "select 1" }, out objDatos, out stError));
            Assert.Equal(new object[] { "ana", "EMP01", "select 1" }, (object[])objDatos);
            Assert.Equal(1, objKNmceseg.EjecutarSQL(new object[] { "" }, out objDatos, out stError));
            Assert.Equal("Sentencia SQL vacia", stError);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            object objDatos;
            objKNmceseg.Dispose();
            // Once Dispose has run, any further call is expected to fail with COMException.
            Assert.Throws<COMException>(() => objKNmceseg.Generic(new object[] { "a" }, out objDatos));
        }
        #endregion Trabajos

        #region Reglas
        [Fact]
        public void ProgramLogin_Fallido_DevuelveUnoConElTextoDelServidor()
        {
            object objDatos;
            string stError;
            Assert.Equal(1, Ingresar("", out objDatos, out stError));
            Assert.Equal("Usuario vacio: ingrese usuario y clave", stError);
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMExceptionConSuMensaje()
        {
            // A FaultException raised by the server is expected to reach the caller as a
            // COMException carrying the same message.
            COMException e = Assert.Throws<COMException>(() => objKNmceseg.ActualizarSalidas(""));
            Assert.Equal("Codigo de programa vacio", e.Message);
        }

        /// <summary>
        /// After each restart, ApplyUpdates, GetRecords and EjecutarSQL are expected to succeed on
        /// a new session, while Generic is expected to fail and ask the user to log in again.
        /// </summary>
        [Fact]
        public void ServidorReiniciado_ReconectaEIngresaDeNuevo_SoloDondeElCodigoLoHace()
        {
            object objDatos;
            string stError;
            int inErrores, inRegistros;
            object objParams = DBNull.Value;
            Ingresar();
            Reiniciar();
            Assert.Equal(DBNull.Value, objKNmceseg.AS_ApplyUpdates("dspEmp", new byte[] { 7 }, 0, out inErrores, ref objOwner));
            Reiniciar();
            // The byte 7 stored before the second restart belongs to the old session, so the
            // result is empty; "0|1|" means CommandText arrived with length 0 and DBNull Params as
            // one element that joins as empty.
            Assert.Equal(new byte[0], objKNmceseg.AS_GetRecords("dspEmp", -1, out inRegistros, 0, "", ref objParams, ref objOwner));
            Assert.Equal("0|1|", objOwner);
            Reiniciar();
            Assert.Equal(0, objKNmceseg.EjecutarSQL(new object[] { "select 1" }, out objDatos, out stError));
            // "ana" as the first element shows that the login was repeated on the restarted server
            // before EjecutarSQL ran.
            Assert.Equal("ana", ((object[])objDatos)[0]);
            Reiniciar();
            COMException e = Assert.Throws<COMException>(() => objKNmceseg.Generic(new object[] { "a" }, out objDatos));
            Assert.EndsWith("ingrese nuevamente", e.Message);
        }

        [Fact]
        public void EntradasDBNullYNull_LleganAlServidorComoLasConvierteElCodigo()
        {
            object objDatos;
            int inRegistros;
            object objParams = DBNull.Value;
            objKNmceseg.AS_GetRecords("dspEmp", -1, out inRegistros, 0, null, ref objParams, ref objOwner);
            // A null CommandText reaches the server with length 0, and both DBNull.Value and null
            // Params arrive as a one-element array whose element joins as empty.
            Assert.Equal("0|1|", objOwner);
            objParams = null;
            objKNmceseg.AS_GetRecords("dspEmp", -1, out inRegistros, 0, null, ref objParams, ref objOwner);
            Assert.Equal("0|1|", objOwner);
            objParams = "filtro";
            objKNmceseg.AS_GetRecords("dspEmp", -1, out inRegistros, 0, "", ref objParams, ref objOwner);
            // A plain string in Params arrives wrapped as a one-element array, giving "filtro"
            // after the second bar.
            Assert.Equal("0|1|filtro", objOwner);
            Assert.Equal("dspEmp|1|", objKNmceseg.AS_DataRequest("dspEmp", DBNull.Value));
            Assert.Equal(1, objKNmceseg.Generic(DBNull.Value, out objDatos));
            // DBNull.Value as input to Generic reaches the server as a one-element array holding
            // the empty string, so the server returns 1 and echoes it back.
            Assert.Equal(new object[] { "" }, (object[])objDatos);
        }
        #endregion Reglas
    }
}
