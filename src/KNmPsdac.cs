/*
 * Exposes a WCF session channel to COM clients. Each public method adapts the COM-shaped
 * arguments, mostly by turning Variant arrays into object[], forwards the call to the same-named
 * operation on the channel and turns failures into COMException. Set_Appserver must run first,
 * since it builds the channel every other method uses, and ProgramLogin records the login data.
 * The stored host, port and login input let InicializaServer rebuild and re-authenticate the
 * channel, which several methods do after a communication error or timeout before retrying the
 * call once. Dispose closes or aborts the channel at the end.
 */
using System;
using System.ServiceModel;
using Midas;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using KNmPsdacBD.ServiceReference;



namespace KNmPsdacBD
{
    #region KNmPsdac

    /// <summary>
    /// AutoDual makes the class interface expose every public member, including the IAppServer
    /// methods, to both early- and late-bound COM callers under the ProgId given. The fixed Guid
    /// keeps the registered class identity the same from build to build.
    /// </summary>
    [ComVisible(true)]
    [Guid("03C0B764-A3CD-437B-AC31-B7F49E188176")]
    [ProgId("KNmPsdacBD.KNmPsdac")]
    [ClassInterface(ClassInterfaceType.AutoDual)]

    public class KNmPsdac : IKNmPsdac, IAppServer, IDisposable
    {
        /// <summary>
        /// Spanish text telling the user the idle time was exceeded and to log in again. Several
        /// handlers append it to the exception type name in place of the original message, so the
        /// COM caller sees this prompt rather than the transport detail.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel to the remote service, null until Set_Appserver runs. It is cast to
        /// IClientChannel wherever the code needs Abort, Close or State.
        /// </summary>
        IAppServerService com;
        /// <summary>
        /// Login input, output and error text from the last ProgramLogin. InicializaServer replays
        /// g_data_in and overwrites the other two.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        private string g_Txterror;


        /// <summary>
        /// Endpoint values from the last Set_Appserver call, replayed by InicializaServer when it
        /// rebuilds the channel.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// Parameterless so that COM can create the object. It opens no channel, so Set_Appserver
        /// has to be called before any service method.
        /// </summary>
        public KNmPsdac()
        {
        }

        /// <summary>
        /// Reconnects after a transport failure: it rebuilds the channel from the stored host and
        /// port, then repeats the last login with the stored input. Only a login result of 1 counts
        /// as failure. A communication error or timeout during the login makes ProgramLogin return
        /// 0, so that case does not throw here and the caller goes on to retry on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // Example: if the service answers 1 with error text E, g_Txterror becomes E and the
            // caller receives COMException(E) instead of retrying its own operation.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the host (valueA) and port (valueB) so InicializaServer can rebuild the channel
        /// later. Calling it again aborts the previous channel, which may be faulted, before
        /// replacing it.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;
            // On the first call com is still null, so there is nothing to abort.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<IAppServerService>(valueA, valueB).Channel;
        }

        #region " Metodos [IAppServer]"

        /// <summary>
        /// Forwards a batch of updates. On a communication error or timeout it reconnects and
        /// repeats the call once; any other failure becomes a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object vObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is turned into DBNull.Value, which COM interop marshals as a
                // Variant Null rather than Empty.
                if (vObject == null)
                    return System.DBNull.Value;
                return vObject;
            }
            catch (FaultException err)
            {
                // FaultException derives from CommunicationException, so this handler has to stay
                // above the next one; a fault raised by the service is reported, not retried.
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry runs inside the catch block, so any exception from reconnecting or
                // from the second call reaches the COM caller as it is, without conversion to
                // COMException. ErrorCount and OwnerData then come from the second call.
                InicializaServer();
                object vObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vObject == null)
                    return System.DBNull.Value;
                return vObject;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object vObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vObject == null)
                    return System.DBNull.Value;
                return vObject;
            }
            catch (Exception err)
            {
                // The type name is joined to the message with no separator, so the text reads as
                // the full type name followed directly by the message.
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }
        
        /// <summary>
        /// Normalises the COM arguments before forwarding: a null CommandText becomes an empty
        /// string, and Params is always sent as an object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params is first replaced by an empty string, so the step below sends it as
            // the one-element array {""} rather than sending DBNull.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] pDataIn;
            // An array is passed through unchanged. Any other value, for example 5, is wrapped as
            // the one-element array {5}.
            if (Params is object[] && !(Params is DBNull))
            {
                pDataIn = (object[])Params;
            }
            else
            {
                pDataIn = new object[1];
                pDataIn[0] = Params;
            }
            try
            {
                object vObject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIn, ref OwnerData);
                // Params is reset to an empty string after every successful call, so whatever the
                // service writes back through the ref array is not returned to the caller.
                Params = "";
                return vObject;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The call is retried once with the same pDataIn after the channel is rebuilt.
                InicializaServer();
                object vObject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIn, ref OwnerData);
                Params = "";
                return vObject;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object vObject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pDataIn, ref OwnerData);
                Params = "";
                return vObject;
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Unlike AS_GetRecords, Data is cast rather than wrapped, and the cast sits before the
        /// try. A non-array value therefore throws InvalidCastException straight to the caller, and
        /// null is sent as a null array. Only a communication error is retried; a timeout is
        /// reported with the inactivity message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pDataIn;
            if (!(Data is DBNull))
            {
                pDataIn = (object[])Data;
            }
            else
            {
                pDataIn = new object[1];
                pDataIn[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pDataIn);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pDataIn);
            }
            catch (TimeoutException err)
            {
                // The original timeout text is dropped: the caller gets the type name followed
                // directly by the inactivity message.
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: one retry after reconnecting on a
        /// communication error, and the inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by ref on both attempts, so after a successful retry it holds what
        /// the second call returned.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as received, without the array conversion applied to other arguments.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// The only IAppServer method here that never reconnects. A communication error is
        /// converted straight to a COMException carrying its own message, so the caller has to
        /// decide whether to repeat the command.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }
        #endregion

        #region " IKNmPsdac "

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Logs in over the current channel and returns the service's code, which InicializaServer
        /// treats as failure only when it is 1. Communication errors and timeouts do not throw:
        /// they return 0, with p_data_out set to the integer 0 and p_txtError holding the exception
        /// message.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so InicializaServer replays
                // whatever was last passed here, whether or not that login succeeded.
                g_data_in = p_data_in;
                object[] pDataIn = (object[])p_data_in;
                object[] pDataOut;
                int valor = com.ProgramLogin(pDataIn, out pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return valor;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                // Returning 0 instead of throwing lets a reconnect inside InicializaServer go on
                // even when the login itself could not reach the server.
                p_data_out = 0;
                p_txtError = err.Message;
                return 0;
            }
            catch (TimeoutException err)
            {
                p_data_out = 0;
                p_txtError = err.Message;
                return 0;
            }
            catch (Exception err)
            {
                // Any other failure, including a non-array input, becomes a COMException that
                // carries only the message, without the type name.
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
        }

        /// <summary>
        /// A DBNull input is sent as {""}. Any other value is cast to object[] before the try, so a
        /// non-array throws InvalidCastException without conversion. No error is retried:
        /// communication errors and timeouts both come back as the type name plus the inactivity
        /// message.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            object[] pDataIn;
            if (pDataIN is DBNull)
            {
                pDataIn = new object[1];
                pDataIn[0] = "";
            }
            else
            {
                pDataIn = (object[])pDataIN;
            }
            try
            {
                object[] pDataOut;
                int valor = com.Generic(pDataIn, out pDataOut);
                pDataOUT = pDataOut;
                return valor;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time. Failures other than faults are reported as the type
        /// name, two spaces, and then either the inactivity message or the original message; for
        /// example, a timeout gives System.TimeoutException, two spaces, then the inactivity text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + err.Message);
            }

        }


        /// <summary>
        /// Nothing is retried here, and errors take the same format as in BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + err.Message);
            }

        }

        /// <summary>
        /// The cast is inside the try, so a non-array pArrPrograma becomes a COMException beginning
        /// with System.InvalidCastException. pDataOUT is assigned only on success, because every
        /// failure path throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {

            try
            {
                object[] pDataIn = (object[])pArrPrograma;
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(pDataIn, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer unchanged and does not reconnect on transport failures.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {

            try
            {
                object[] pDataIn = (object[])pDataIN;
                return com.GenerarRMT(pDataIn);

            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + err.Message);
            }

        }

        /// <summary>
        /// Sends the array and returns nothing, with the same cast placement and error handling as
        /// GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {

            try
            {
                object[] pDataIn = (object[])pDataIN;
                com.AsignaEmpresa(pDataIn);
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + Message);
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + err.Message);
            }

        }

        /// <summary>
        /// Forwards the input array and returns the service's code together with the output array
        /// and error text. Like AS_ApplyUpdates, it reconnects and retries once on both
        /// communication errors and timeouts.
        /// </summary>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {

            try
            {
                object[] pDataIn = (object[])pDataIN;
                object[] pDataOut;
                int valor = com.EjecutarSQL(pDataIn, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return valor;
            }
            catch (FaultException err)
            {
                throw new System.Runtime.InteropServices.COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The input is cast again because the local from the try block is out of scope
                // here; the retry sends the same input array.
                object[] pDataIn = (object[])pDataIN;
                object[] pDataOut;
                int valor = com.EjecutarSQL(pDataIn, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return valor;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDataIn = (object[])pDataIN;
                object[] pDataOut;
                int valor = com.EjecutarSQL(pDataIn, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return valor;
            }
            catch (Exception err)
            {
                throw new System.Runtime.InteropServices.COMException(err.GetType().FullName + "  " + err.Message);
            }

        }

        /// <summary>
        /// Calling Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
        /// com is not cleared and keeps referring to the closed channel afterwards.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((System.ServiceModel.IClientChannel)com).Abort();
                else
                    ((System.ServiceModel.IClientChannel)com).Close();
            }
        }
        #endregion
    }
    #endregion

}
