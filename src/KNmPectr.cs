/*
 * A COM-visible class that passes each call from a COM client to a WCF channel with the same
 * operations, recasting COM variants to object arrays on the way in and turning WCF exceptions
 * into COMException on the way out. Set_Appserver must run first, because it builds the channel
 * every other method uses. ProgramLogin records its input so that InicializaServer can later
 * rebuild the channel and log in again with the same data. AS_ApplyUpdates, AS_GetRecords and
 * EjecutarSQL handle both connection failures and timeouts by reconnecting and making one more
 * call. AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest do this only for
 * connection failures. The remaining methods report the failure instead.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KactusDiscovery;

using KNmPectrBD.ServiceReference;

namespace KNmPectrBD
{
    [Guid("74369562-9CF7-4E69-B670-E9C6EDCBF8DE"),
    ProgId("KNmPectrBD.KNmPectr"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ComVisible(true)]
    public class KNmPectr : KNmPectrBD.IKNmPectr, Midas.IAppServer, IDisposable
    {
        #region Global Variables
        /// <summary>
        /// Channel to the service. It stays null until Set_Appserver runs and is replaced each time
        /// Set_Appserver is called again.
        /// </summary>
        private IKNmPectrWCF com;
        /// <summary>
        /// Login input saved by ProgramLogin, which InicializaServer sends again after a reconnect.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Receives the output and error text of the repeated login in InicializaServer, so the
        /// caller's own out values are left as they are.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;        
        /// <summary>
        /// Both values given to Set_Appserver are kept so the channel can be rebuilt without asking
        /// the COM client again.
        /// </summary>
        private string g_valueA; 
        private string g_valueB;                
        #endregion
        #region Mensajes de error
        /// <summary>
        /// Appended to the exception type name when a call fails by timeout or communication error
        /// and the method does not retry.
        /// </summary>
        private String MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #endregion
        #region Constructor
        /// <summary>
        /// Empty, so the object has no channel yet. A call made before Set_Appserver meets a null
        /// channel, and the general catch handler reports it as a COMException.
        /// </summary>
        public KNmPectr()
        {
        }
        #endregion
        /// <summary>
        /// Rebuilds the channel from the last values given to Set_Appserver and repeats the last
        /// login, so it is only meaningful after both Set_Appserver and ProgramLogin have run once.
        /// A login result of 1 becomes a COM error carrying its error text.
        /// </summary>
        private void InicializaServer()
        {
            // The old channel is aborted and a new one is built before the login runs again,
            // because a faulted channel cannot carry more calls.
            Set_Appserver(g_valueA, g_valueB);
            // The login writes into fields rather than locals, so its output and error text stay
            // available on this object after the reconnect.
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }
        #region Metodos Implementados de la Interface IKNmPectr
        /// <summary>
        /// Keeps both values so InicializaServer can rebuild the channel later. Any previous
        /// channel is aborted before it is replaced.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Abort rather than Close, so replacing a faulted channel does not throw.
            if (this.com != null)
                ((IClientChannel)this.com).Abort();
            this.g_valueA = valueA; 
            this.g_valueB = valueB;
            // The typed channel is cast to IClientChannel in Dispose and Set_Appserver, so the
            // object the wrapper returns must implement it.
            this.com = new KactusDiscovery.ServiceWrapper<IKNmPectrWCF>(valueA, valueB).Channel;                      
        }
        #endregion
        #region WCF
        void OnChannelFaulted(object sender, EventArgs e)
        {

        }        
        #endregion
        #region IDisposable Members
        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted and any other
        /// channel is closed politely.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                IClientChannel channel = (IClientChannel)this.com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }

        }
        #endregion
        #region Metodos IAppServer        
        //CONECTORES 1
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors,
                                  out int ErrorCount, ref Object OwnerData)
        {
            try
            {

                // The out and ref arguments go straight to the service, so ErrorCount and
                // OwnerData come back from whichever call succeeds.
                Object resultado = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors,
                                  out ErrorCount, ref OwnerData);
                // A null result is sent back as DBNull.Value, so the COM client gets a Null
                // variant instead of an empty one.
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }
            catch (FaultException fe)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first. A fault raised by the service is reported and not retried.
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and logs in again, then makes the call once more. That second call
                // sits outside the try, so any exception it throws reaches the caller unchanged.
                this.InicializaServer();
                Object resultado = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors,
                                  out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }
            catch (TimeoutException)
            {
                // A timeout is handled the same way as a communication failure: reconnect, log in
                // again, call once more.
                this.InicializaServer();
                Object resultado = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors,
                                  out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return resultado;
                }
            }
            catch (Exception ex)
            {
                // The exception's full type name is joined directly to its message with no
                // separator between them.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //CONECTORES 2
        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut,
                                  int Options, string CommandText, ref Object Params,
                                  ref Object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
                CommandText = "";
            // A Null variant is turned into an empty string here and then wrapped below, so the
            // service receives [""].
            if (Params is System.DBNull)
                Params = "";

            // The service contract needs an object[]. An array passes through as it is, and any
            // single value is wrapped: 5 becomes [5].
            object[] lParams;
            if (Params is object[] && !(Params is System.DBNull))
                lParams = (object[])Params;
            else
            {
                lParams = new object[1];
                lParams[0] = Params;
            }
            try
            {
                Object resultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut,
                                  Options, CommandText, ref lParams,
                                  ref OwnerData);
                // The caller's Params is set to an empty string after each call. Whatever the
                // service writes into lParams is not handed back.
                Params = "";
                return resultado;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                Object resultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut,
                                  Options, CommandText, ref lParams,
                                  ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                Object resultado = this.com.AS_GetRecords(ProviderName, Count, out RecsOut,
                                  Options, CommandText, ref lParams,
                                  ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //CONECTORES 3
        public Object AS_DataRequest(string ProviderName, Object Data)
        {
            object[] datos;
            // A Null variant becomes [""]. Any other value is cast to object[] before the try, so
            // a value that is not an array throws InvalidCastException and that exception is not
            // converted.
            if (Data is System.DBNull)
            {
                datos = new object[1];
                datos[0] = "";
            }
            else
                datos = (object[])Data;
            try
            {
                return this.com.AS_DataRequest(ProviderName, datos);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures lead to a reconnect here. Timeouts below are
                // reported as inactivity and not retried.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, datos);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message); 
			}
        }

        //CONECTORES 4
        public Object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Same pattern as AS_DataRequest: one reconnect and retry on a communication
                // failure, and a timeout means inactivity.
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
        }

        //CONECTORES 5
        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                // OwnerData travels by ref, so the value the service returns replaces the
                // caller's.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
        }

        //CONECTORES 6
        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType,
                                  ref Object OwnerData)
        {
            try
            {
                // Row and OwnerData are passed as they are, without any array conversion.
                return this.com.AS_RowRequest(ProviderName, Row, RequestType,
                                              ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType,
                                              ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
        }

        //CONECTORES 7
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params,
                               ref Object OwnerData)
        {
            try
            {
                // Params and OwnerData are ref, so changes made by the service come back to the
                // caller.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                // Unlike most methods, a communication failure here passes on the WCF message
                // itself and makes no retry.
                throw new COMException(cex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
        }
        #endregion

        /// <summary>
        /// Return value comes from the service, or is 1 when the service can't be reached.
        /// InicializaServer treats 1 as a failed login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The raw input is saved before the cast, so InicializaServer can replay exactly
                // what the client sent.
                this.g_data_in = p_data_in;
                // An input that is not an array throws InvalidCastException, which the general
                // handler turns into a COMException holding only the message.
                object[] lDataIn = (object[])p_data_in;
                object[] lDataOut;
                int lInt = this.com.ProgramLogin(lDataIn, out lDataOut, out p_txtError);
                p_data_out = lDataOut;
                return lInt;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                // On failure the output is the integer 0 and not an array, so callers should check
                // the return value before reading it.
                p_data_out = 0;
                p_txtError = cex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] cpDataIN;
            // A Null variant is sent as [""], and any other value must be an object[].
            if (pDataIN is System.DBNull)
            {
                cpDataIN = new object[1];
                cpDataIN[0] = "";
            }
            else
                cpDataIN = (object[])pDataIN;

            try
            {
                object[] lDataOut;
                int lint = this.com.Generic(cpDataIN, out lDataOut);
                pDataOUT = lDataOut;
                return lint;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                // No reconnect here: communication failures and timeouts both become the
                // inactivity message.
                throw new COMException(cex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message); 
			}
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                // In this method and the ones after it, the type name and message are separated by
                // two spaces, unlike the methods above.
                throw new COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
			{
                throw new COMException(ex.GetType().FullName + "  " + ex.Message); 
			}
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Any service failure here becomes a COMException. A lost connection is reported
                // as inactivity and not retried.
                this.com.ActualizarSalidas(pStCodProg);
                return;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
			{
                throw new COMException(ex.GetType().FullName + "  " + ex.Message); 
			}
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The program array is cast inside the try, so a value that is not an array is
                // reported as a COMException.
                object[] lArr = (object[])pArrPrograma;
                object[] lDataOut;
                this.com.BuscarPathProgramaArreglo(lArr, pStParams, pStTipUsua, pStCodUsua, out lDataOut);
                pDataOUT = lDataOut;
                return;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
			{
                throw new COMException(ex.GetType().FullName + "  " + ex.Message); 
			}
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The number the service returns is passed to the COM client unchanged.
                object[] lDataIn = (object[])pDataIN;
                return this.com.GenerarRMT(lDataIn);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
			{
                throw new COMException(ex.GetType().FullName + "  " + ex.Message); 
			}
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // No result is returned. A failure reaches the client only as a COMException.
                object[] lDataIn = (object[])pDataIN;
                this.com.AsignaEmpresa(lDataIn);
                return;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
			{
                throw new COMException(ex.GetType().FullName + "  " + ex.Message); 
			}
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] lDataIn = (object[])pDataIN;
                object[] lDataOut;
                // pStError is filled by the service and is returned to the caller along with the
                // result code.
                int lInt = this.com.EjecutarSQL(lDataIn, out lDataOut, out pStError);
                pDataOUT = lDataOut;
                return lInt;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, then casts the input again and repeats the call, because locals from
                // the try block are out of scope here.
                this.InicializaServer();
                object[] lDataIn = (object[])pDataIN;
                object[] lDataOut;
                int lInt = this.com.EjecutarSQL(lDataIn, out lDataOut, out pStError);
                pDataOUT = lDataOut;
                return lInt;
            }
            catch (TimeoutException)
            {
                // A timeout gets the same single reconnect and retry as a communication failure.
                this.InicializaServer();
                object[] lDataIn = (object[])pDataIN;
                object[] lDataOut;
                int lInt = this.com.EjecutarSQL(lDataIn, out lDataOut, out pStError);
                pDataOUT = lDataOut;
                return lInt;
            }
            catch (Exception ex)
			{
                throw new COMException(ex.GetType().FullName + "  " + ex.Message); 
			}
        }
    }//Cierra la clase
}
