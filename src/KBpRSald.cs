/*
 * Relays calls from COM clients, made through IKBpRSald and Midas.IAppServer, to a sessionful WCF
 * service over the one channel held in com. Set_Appserver must run first to build that channel;
 * ProgramLogin records its input so InicializaServer can rebuild the channel and log in again.
 * After a communication error, AS_GetRecords, AS_DataRequest, AS_GetProviderNames, AS_GetParams
 * and AS_RowRequest reconnect and repeat the call once, AS_ApplyUpdates and EjecutarSQL reconnect
 * without repeating it, and the others do not reconnect. Server faults and most other errors reach
 * the caller as COMException, and Dispose releases the channel.
 */
namespace KBpRSaldBD
{
    using System;
    using System.Runtime.InteropServices;
    using KBpRSaldBD.ServiceReference;
    using System.ServiceModel;
    using KactusDiscovery;

    /// <summary>
    /// AutoDual exposes the class's public members to COM as a dual interface, and the ProgId lets
    /// COM clients create it by name; the AS_ methods below implement Midas.IAppServer.
    /// </summary>
    [ComVisible(true), Guid("D56CEF86-63F5-4D95-A144-818C15B6B71A"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KBpRSaldBD.KBpRSald")]
    public class KBpRSald : IKBpRSald, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy built by Set_Appserver; it is null until then, so any call made before
        /// Set_Appserver fails inside its try and ends in a COMException.
        /// </summary>
        IKBpRSaldWCF com;
        /// <summary>
        /// User-facing text appended after the exception type name when a communication error or
        /// timeout is reported.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input given to ProgramLogin, replayed by InicializaServer to log in again on a new
        /// channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// g_data_out and g_Txterror only receive the outputs of that replayed login; the error
        /// text becomes the COMException message when the replay fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// The two values last given to Set_Appserver, kept so InicializaServer can build a channel
        /// from the same values.
        /// </summary>
        string g_valueA;
        string g_valueB;

        //KBpRSald
        public KBpRSald()
        {

        }

        /// <summary>
        /// Rebuilds the channel from the stored values and replays the last login; a login result
        /// of 1 raises a COMException carrying the login error text. When called from a catch
        /// block, that exception replaces the one the block would otherwise throw.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_valueA, g_valueB);
            // If ProgramLogin was never called, g_data_in is null, and ProgramLogin sends the
            // server a null login input, since casting null to object[] does not fail.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored first so that InicializaServer can later reuse exactly these values.
            g_valueA = valueA;
            g_valueB = valueB;

            // The wrapper itself is not kept, only its channel; Dispose closes that channel, and a
            // later call aborts it before opening the next.
            if (com != null) ((IClientChannel)com).Abort();
            var client = new ServiceWrapper<IKBpRSaldWCF>(valueA, valueB);
            com = client.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reconnects after a communication error or timeout but does not send the batch again,
        /// since the server may have applied it already; the failure reaches COM as a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object retVal;

            try
            {
                retVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result would reach COM as an empty Variant; DBNull.Value makes it a Null
                // Variant instead.
                if (retVal == null) return DBNull.Value;

                return retVal;
            }
            catch (FaultException oFe)
            {
                // FaultException derives from CommunicationException, so it is caught first and
                // passed on with its own message, without reconnecting.
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                // If reconnecting fails, the COMException from InicializaServer escapes in place
                // of the one below.
                InicializaServer();
                // GetType gives the actual subclass, for example
                // System.ServiceModel.EndpointNotFoundException, and Message follows it directly
                // with no space.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException te)
            {
                InicializaServer();
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent to the service as an empty string.
            if (CommandText == null) CommandText = "";

            // A Null Variant becomes an empty string, which the next step wraps, so the service
            // receives a one-element array holding an empty string.
            if (Params is DBNull) Params = "";

            object[] parametros;

            // An array is passed through as it is; any single value is wrapped, so 5 becomes { 5
            // }.
            if (Params is object[])
            {
                parametros = (object[])Params;
            }
            else
            {
                parametros = new object[] { Params };
            }

            object retVal;

            try
            {
                // parametros is passed by ref, but its updated contents are not copied back into
                // Params.
                retVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                // After each successful call the caller's Params is replaced with an empty string.
                Params = "";
                return retVal;
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the call once with the same arguments; the repeat is
                // outside the try, so a second failure reaches the caller as the raw exception
                // rather than a COMException.
                InicializaServer();
                retVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return retVal;
            }
            catch (TimeoutException)
            {
                // A timeout is also reconnected and repeated here, while AS_DataRequest,
                // AS_GetProviderNames, AS_GetParams and AS_RowRequest only report it.
                InicializaServer();
                retVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return retVal;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] parametros;

            // Data must be DBNull or an object[]; the cast runs before the try, so any other value
            // throws InvalidCastException without being turned into a COMException.
            if (!(Data is DBNull))
            {
                parametros = (object[])Data;
            }
            else
            {
                // A Null Variant is sent as a one-element array holding an empty string.
                parametros = new object[] { "" };
            }

            try
            {
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the request once; a timeout, below, is only reported.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException)
            {
                // The call takes no arguments, so the repeat after reconnecting sends exactly the
                // same request.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats once; OwnerData goes by ref to both attempts, so the
                // caller sees what the completing attempt leaves in it.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and repeats the row request once with the same Row and RequestType.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Params is forwarded as a plain object, with none of the array wrapping done in
                // AS_GetRecords.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                // No reconnect here; a communication error is reported with its own message,
                // without the type name or the Message text.
                throw new COMException(ce.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so InicializaServer replays this input even when this
                // login fails.
                g_data_in = p_data_in;
                
                object[] paramOUT;
                int retVal;

                // p_data_in must be an object[] or null; any other value makes the cast throw, and
                // the last catch turns that into a COMException.
                retVal = com.ProgramLogin((object[])p_data_in, out paramOUT, out p_txtError);
                p_data_out = paramOUT;

                return retVal;
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                // Communication errors and timeouts come back as 1 with the error text instead of
                // being thrown, with p_data_out set to 0; InicializaServer checks for exactly this
                // 1.
                p_data_out = 0;
                p_txtError = ce.Message;
                return 1;
            }
            catch (TimeoutException te)
            {
                p_data_out = 0;
                p_txtError = te.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this message leaves out the exception type name.
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] paramIN;

            // A Null Variant is sent as a one-element array holding an empty string; any other
            // value must be an object[], since this cast runs before the try.
            if (pDataIN is DBNull)
            {
                paramIN = new object[] { "" };
            }
            else
            {
                paramIN = (object[])pDataIN;
            }

            try
            {
                object[] paramOUT;
                int retVal;

                retVal = com.Generic(paramIN, out paramOUT);
                pDataOUT = paramOUT;

                return retVal;
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                // No reconnect: communication errors and timeouts are only reported, and the
                // channel is left as it is.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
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
                return com.BuscarFechaServidor();
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                // Here and in the next four methods the message puts two spaces between the type
                // name and the text.
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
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
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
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
                object[] paramOUT;

                // The cast runs inside the try, so a pArrPrograma that is not an object[] becomes
                // a COMException whose message starts with System.InvalidCastException; null
                // passes the cast.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out paramOUT);

                pDataOUT = paramOUT;
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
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
                // pDataIN is cast inside the try, as in BuscarPathProgramaArreglo, so a wrong type
                // is reported as a COMException.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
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
                // Nothing is returned, so success is signalled only by the absence of a
                // COMException.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Reconnects after a communication error or timeout but does not run the statement again,
        /// since the server may have run it already.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] paramOUT;
                int retVal;
                // On success both outputs and the result come straight from the service, with no
                // mapping.
                retVal = com.EjecutarSQL((object[])pDataIN, out paramOUT, out pStError);
                pDataOUT = paramOUT;
                return retVal;
            }
            catch (FaultException oFe)
            {
                throw new COMException(oFe.Message);
            }
            catch (CommunicationException ce)
            {
                // The channel is rebuilt so the next call can proceed, while this call still fails
                // with a COMException.
                InicializaServer();
                throw new COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                InicializaServer();
                throw new COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #region Dispose
        public void Dispose()
        {
            // Does nothing when Set_Appserver never ran.
            if (com != null)
            {
                // Close on a faulted WCF channel would throw, so a faulted channel is aborted and
                // any other is closed; com still refers to that channel afterwards.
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
        #endregion
    }
}
