/*
 * Exposes a COM-visible object that forwards each call to a session-based WCF service contract and
 * returns the results to COM callers. Set_Appserver must run first. It saves the server and
 * service values and builds the channel in `com`. ProgramLogin saves its input so that
 * InicializaServer can later rebuild the channel and repeat the login. Some methods respond to a
 * CommunicationException or TimeoutException by rebuilding the channel and retrying once. Others
 * turn these exceptions into a COMException carrying the inactivity message. Dispose releases the
 * channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;				        // Agregado 10/03/2015


//*****************************************************************
#region --- CLASE KNMceseg --------------------------------------
//*****************************************************************
namespace KNmcesegBD
{
    //*****************************************************************
    #region Interfaz COM

    /// <summary>
    /// Interfaz COM para KNmceseg
    /// </summary>
    [Guid("8D9CDF52-A53B-487C-AC71-E3C2D065D962")]
    [ComVisible(true)]
    public interface IKNmceseg
    {
        /// <summary>
        /// Must be called before any other member. Until it runs, the channel field is null and
        /// every forwarding call fails.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Returns the service's code. An int 1 is the value that InicializaServer treats as a
        /// failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
                                       string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    #endregion

    //*****************************************************************
    #region Interfaz COM Clase
    /// <summary>
    /// Descripción breve de KNMceseg.
    /// </summary>
    [Guid("DB8F6240-6755-4D46-BED7-219B4C93E2DB")]
    [ProgId("KNmcesegBD.KNmceseg")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KNmceseg : IKNmceseg, Midas.IAppServer, IDisposable
    {
        //Atributos Privados
        //WCF Implementacion
        private ServiceReference.INmcesegService com;
        /// <summary>
        /// Last login input passed to ProgramLogin. InicializaServer replays it on a fresh channel,
        /// so it must be set before any retry can log in again.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives login output only during InicializaServer's replayed login. Its contents are
        /// not read afterwards.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from the replayed login. It becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Server and service values from the last Set_Appserver call. InicializaServer reuses them
        /// to build an identical channel.
        /// </summary>
        private string g_servidor;
        private string g_servicio;


        #region AppServer

        /// <summary>
        /// Forwards a delta of changes to the service. After a CommunicationException or
        /// TimeoutException, it reconnects, logs in again and retries exactly once.
        /// </summary>
        public object AS_ApplyUpdates(
            string ProviderName,
            object Delta,
            int MaxErrors,
            out int ErrorCount,
            ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its handler must come before
            // the CommunicationException handler. Otherwise service faults would trigger a
            // reconnect instead of being reported.
            try
            {
                object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value, so the COM caller receives a database
                // null rather than an empty reference.
                if (valor == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return valor;
                }
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                // The retry runs inside the catch block, so an exception from the second attempt
                // is not handled by this method and leaves it unwrapped.
                this.InicializaServer();
                object valor = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (valor == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return valor;
                }
            }

            catch (TimeoutException t)
            {
                this.InicializaServer();
                object valor = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (valor == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return valor;
                }
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The service contract takes parameters as object[], so the untyped COM value is
        /// normalised into an array before the call.
        /// </summary>
        public object AS_GetRecords(
            string ProviderName,
            int Count,
            out int RecsOut,
            int Options,
            string CommandText,
            ref object Params,
            ref object OwnerData)
        {
            // A null command is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // DBNull is replaced by an empty string first, so it is then wrapped like any scalar.
            // For example, DBNull becomes new object[] { "" }, and an int 5 becomes new object[] {
            // 5 }.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] pacParams;

            if (Params is object[] && !(Params is System.DBNull))
            {
                pacParams = (object[])Params;
            }
            else
            {
                pacParams = new object[1];
                pacParams[0] = Params;
            }

            try
            {
                object valor = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pacParams, ref OwnerData);
                // The caller's Params is reset to an empty string after the call. Any values the
                // service wrote back into pacParams are not returned through Params.
                Params = "";
                return valor;
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                this.InicializaServer();
                object valor = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pacParams, ref OwnerData);
                Params = "";
                return valor;
            }

            catch (TimeoutException t)
            {
                this.InicializaServer();
                object valor = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                                                      CommandText, ref pacParams, ref OwnerData);
                Params = "";
                return valor;
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// DBNull data is sent as a one-element array holding an empty string. Any other value is
        /// cast to object[].
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pacData;

            if ((Data is System.DBNull))
            {
                pacData = new object[1];
                pacData[0] = "";
            }
            else
            {
                // This cast sits before the try block. A non-array Data therefore raises
                // InvalidCastException directly instead of a wrapped COMException.
                pacData = (object[])Data;
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pacData);
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                // Only communication failures get a reconnect and retry here. A timeout is
                // reported to the caller as an inactivity error.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, pacData);
            }

            catch (TimeoutException t)
            {
                // The message is the exception type's full name followed directly by the
                // inactivity text, with no separator.
                throw new COMException(t.GetType().FullName + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Uses the same pattern as AS_DataRequest: a retry after a CommunicationException, and an
        /// inactivity message after a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Passes OwnerData by reference, so values the service returns in it reach the COM caller.
        /// </summary>
        public object AS_GetParams(
            string ProviderName,
            ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row and RequestType are forwarded unchanged. Error handling matches AS_GetParams.
        /// </summary>
        public object AS_RowRequest(
            string ProviderName,
            object Row,
            int RequestType,
            ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Never retries. A communication failure is reported with its own message, and a timeout
        /// with the inactivity message.
        /// </summary>
        public void AS_Execute(
            string ProviderName,
            string CommandText,
            ref object Params,
            ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                throw new COMException(c.Message);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion AppServer

        #region Programa
        /// <summary>
        /// Keeps the raw input before the cast, so a later reconnect can replay exactly what the
        /// caller sent.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] arrObject = (object[])p_data_in;
                // arrObject serves as both the request array and the variable that receives the
                // service's output array.
                int i = com.ProgramLogin(arrObject, out arrObject, out p_txtError);
                p_data_out = arrObject;
                return i;
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                // Communication and timeout failures are reported as data rather than thrown. The
                // method returns 0 with a boxed int 0 as output and the exception text as the
                // error. Because InicializaServer only fails on a 1, such a login does not stop
                // its retry.
                p_data_out = 0;
                p_txtError = c.Message;
                return 0;
            }

            catch (TimeoutException t)
            {
                p_data_out = 0;
                p_txtError = t.Message;
                return 0;
            }

            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes new object[] { "" }. Any other value must be an object[], or the
        /// cast outside the try throws InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pArrGeneric;
            if ((pDataIN is System.DBNull))
            {
                pArrGeneric = new object[1];
                pArrGeneric[0] = "";
            }
            else
            {
                pArrGeneric = (object[])pDataIN;
            }

            try
            {
                object[] arrResultado;
                int res = com.Generic(pArrGeneric, out arrResultado);
                pDataOUT = arrResultado;
                return res;
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                // Never reconnects. Both communication failures and timeouts are presented to the
                // COM caller as an expired session.
                throw new COMException(c.GetType().FullName + MensajeInactividad);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime. Every failure becomes a COMException, with two spaces
        /// between the type name and the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Makes no retry. Failures are wrapped the same way as in BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
                                              string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // Inside the try, a non-array argument's InvalidCastException reaches the final
                // handler and is wrapped like other errors.
                object[] arrPrograma = (object[])pArrPrograma;
                object[] resultado;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out resultado);
                pDataOUT = resultado;
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result. Its input must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arrRMT = (object[])pDataIN;
                return com.GenerarRMT(arrRMT);
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends the array to the service and returns nothing. Failures are wrapped with the type
        /// name and message.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arrEmpresa = (object[])pDataIN;
                com.AsignaEmpresa(arrEmpresa);
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                throw new COMException(c.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (TimeoutException t)
            {
                throw new COMException(t.GetType().FullName + "  " + MensajeInactividad);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The only method in the Programa region that reconnects. After a communication failure or
        /// timeout it rebuilds the channel, logs in again and reruns the same statement once.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arrSQL = (object[])pDataIN;
                object[] resultado;
                int i = com.EjecutarSQL(arrSQL, out resultado, out pStError);
                pDataOUT = resultado;
                return i;
            }

            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }

            catch (CommunicationException c)
            {
                InicializaServer();
                // The input is cast again because the array declared in the try block is not in
                // scope inside the catch.
                object[] arrSQL = (object[])pDataIN;
                object[] resultado;
                int i = com.EjecutarSQL(arrSQL, out resultado, out pStError);
                pDataOUT = resultado;
                return i;
            }

            catch (TimeoutException t)
            {
                InicializaServer();
                object[] arrSQL = (object[])pDataIN;
                object[] resultado;
                int i = com.EjecutarSQL(arrSQL, out resultado, out pStError);
                pDataOUT = resultado;
                return i;
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion
        /// <summary>
        /// Creates no channel. Set_Appserver must be called before the object is usable.
        /// </summary>
        public KNmceseg()
        {
        }

        #region Metodos Privados
        /// <summary>
        /// Text appended to the exception type name when a session is treated as expired.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Rebuilds the channel from the saved server and service values, then replays the saved
        /// login. The contract requires sessions, so the new channel starts a new session, and the
        /// login is repeated on it. A login result of 1 raises a COMException with the service's
        /// error text. Any other result lets the caller retry.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_servidor, g_servicio);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        #endregion Metodos Privados

        #region Interfaz IKNmceseg
        public void Set_Appserver(string valueA, string valueB)
		{
            g_servidor = valueA;
            g_servicio = valueB;
			// Replaces the current channel with one built for the given values. Later calls and
			// retries use this channel.
			com = new ServiceWrapper<ServiceReference.INmcesegService>(valueA, valueB).Channel;	// Agregado 10/03/2015

        }
		#endregion Interfaz IKNmceseg
		
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
		
		
        /// <summary>
        /// Releases the channel only if Set_Appserver has created one. The cast assumes the channel
        /// object implements IClientChannel.
        /// </summary>
        public void Dispose()
        {
            //Cierre de Canal sin  usar COM+
            if (com != null)
            {
                // Close throws on a faulted WCF channel, so a faulted channel is aborted instead.
                // Any other state is closed normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
    #endregion Clase KNMceseg
}
#endregion KNmceseg_v1_7_3_0
