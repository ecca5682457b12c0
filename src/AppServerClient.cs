/*
 * Exposes a COM-visible proxy that passes each call from a COM client on to a WCF service
 * contract, over a channel built from a host and port. Set_Appserver must run first because it
 * creates the channel. ProgramLogin keeps its input so that InicializaServer can rebuild the
 * channel and log in again with the same data. Each forwarding method maps WCF exceptions to
 * COMException. On communication or timeout failures, some methods reconnect and resend once, some
 * return code 0 with the error text, and the rest only report it.
 */
using System;
using System.ServiceModel;
using KactusDiscovery;
using System.Runtime.InteropServices;
using AppServerClient.ServiceReference;


namespace AppServerClient
{
    /// <summary>
    /// COM interface for the operations outside Midas.IAppServer. The marshal attributes send
    /// object parameters as VARIANTs, strings as BSTRs and marked return values as 4-byte integers.
    /// </summary>
    [Guid("E4865DBB-2C61-4B19-926B-3D4374135474")]
    [ComVisible(true)]
    public interface IAppServerProxy
    {
        /// <summary>
        /// Until this is called the channel field is null. A call to any other member before it
        /// fails inside its try block, and the general catch reports that failure as a
        /// COMException.
        /// </summary>
        void Set_Appserver(string host, string port);

        /// <summary>
        /// InicializaServer treats a return value of 1 as a rejected login. A communication failure
        /// or timeout returns 0 instead and puts the text in p_txtError.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        int ProgramLogin([MarshalAs(UnmanagedType.Struct)] object p_data_in, [MarshalAs(UnmanagedType.Struct)] out object p_data_out, [MarshalAs(UnmanagedType.BStr)] out string p_txtError);
        int Generic([MarshalAs(UnmanagedType.Struct)]object pDataIN, [MarshalAs(UnmanagedType.Struct)]out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo([MarshalAs(UnmanagedType.Struct)]object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, [MarshalAs(UnmanagedType.Struct)]out object pDataOUT);
        [return: MarshalAs(UnmanagedType.I4)]
        int GenerarRMT([MarshalAs(UnmanagedType.Struct)]object pDataIN);
        void AsignaEmpresa([MarshalAs(UnmanagedType.Struct)]object pDataIN);
        [return: MarshalAs(UnmanagedType.I4)]
        int EjecutarSQL([MarshalAs(UnmanagedType.Struct)]object pDataIN, [MarshalAs(UnmanagedType.Struct)]out object pDataOUT, [MarshalAs(UnmanagedType.BStr)]out string pStError);
        [return: MarshalAs(UnmanagedType.I4)]
        int Procesar([MarshalAs(UnmanagedType.Struct)] object pDataIn, [MarshalAs(UnmanagedType.Struct)] out object pDataOut, [MarshalAs(UnmanagedType.BStr)] out string pStError);
        [return: MarshalAs(UnmanagedType.I4)]
        int Progreso([MarshalAs(UnmanagedType.Struct)] object pDataIn, [MarshalAs(UnmanagedType.Struct)] out object pDataOut, [MarshalAs(UnmanagedType.BStr)] out string pStError);
        [return: MarshalAs(UnmanagedType.I4)]
        int Simulacion([MarshalAs(UnmanagedType.Struct)] object pDataIn, [MarshalAs(UnmanagedType.Struct)] out object pDataOut, [MarshalAs(UnmanagedType.BStr)] out string pStError);
    }

   /// <summary>
   /// AutoDual gives COM clients a dual interface over all public members, including the
   /// Midas.IAppServer ones, and the ProgId is the name under which COM clients create the class.
   /// </summary>
   [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("455863D2-F8B8-401A-BB88-03B7D3D11AD8")]
    [ProgId("KNmCoAplBD.KNmCoApl")]
    [ComVisible(true)]
    public class AppServerProxy : IAppServerProxy, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service. It stays null until Set_Appserver runs and is replaced on each
        /// later call, including the reconnects made by InicializaServer.
        /// </summary>
        IAppServerWcfContract com;
        /// <summary>
        /// Spanish user text saying the inactivity time was exceeded and asking the user to log in
        /// again. It is appended after the exception type name when a call times out or loses its
        /// connection.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// g_data_in holds the input of the last ProgramLogin call so InicializaServer can replay
        /// it. g_data_out and g_Txterror only receive the outputs of that replay.
        /// </summary>
        object g_data_in, g_data_out;
        string g_Txterror;
        /// <summary>
        /// Saved by Set_Appserver so a reconnect can use the same endpoint without the caller
        /// passing it again.
        /// </summary>
        string g_host;
        string g_port;

        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor, so setup
        /// happens later in Set_Appserver.
        /// </summary>
        public AppServerProxy()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the saved host and port, then replays the saved login on it.
        /// Because ProgramLogin turns a second communication failure or timeout into return code 0,
        /// the reconnect does not throw in that case, and the caller goes on to its retry on the
        /// new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // A result of 1 means the server refused the replayed login. The server's error text
            // becomes the COM error message.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // Every call aborts the old channel and replaces it. The two values are kept so
            // InicializaServer can rebuild the channel later.
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IAppServerWcfContract>(host, port).Channel;
        }

        #region IAppServer Members


        /// <summary>
        /// A null result is turned into DBNull.Value, which COM interop marshals as a VT_NULL
        /// variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object loReturn;

            try
            {
                loReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (loReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return loReturn;
                }
            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                // Reconnects and sends the update once more. If this second call throws, the
                // exception leaves the method as it is, because the sibling catch blocks do not
                // handle exceptions raised inside a catch.
                InicializaServer();

                loReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (loReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return loReturn;
                }
            }
            catch (TimeoutException tie)
            {
                // Unlike most calls, ApplyUpdates and GetRecords also reconnect on timeout. The
                // update is not sent again, because the first attempt may have reached the server.
                InicializaServer();

                throw new COMException(tie.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalizes the inputs before the call. A null CommandText becomes an empty string.
        /// Params is always sent as an object array: DBNull becomes [""], a single value such as 5
        /// becomes [5], and an array such as {1, 2} is passed unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is System.DBNull) Params = "";

            Object[] Parameters;

            if (Params is object[])
            {
                Parameters = (object[])Params;
            }
            else
            {
                Parameters = new object[1];
                Parameters[0] = Params;
            }



            object loReturn;

            try
            {
                loReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parameters, ref OwnerData);
                // The caller's ref Params is reset to an empty string. Any values the service
                // writes back into Parameters are not returned to the COM side.
                Params = "";
                return loReturn;


            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();

                loReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parameters, ref OwnerData);
                Params = "";
                return loReturn;
            }
            catch (TimeoutException tie)
            {
                // Here, unlike AS_ApplyUpdates, the request is sent a second time on the rebuilt
                // channel.
                InicializaServer();

                loReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parameters, ref OwnerData);
                Params = "";
                return loReturn;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array. The cast runs before the try block, so any other
        /// value raises InvalidCastException without being wrapped in a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pParameters;

            // A DBNull input is sent as a one-element array holding an empty string, so the
            // service never receives a null array.
            if (!(Data is System.DBNull))
            {
                pParameters = (object[])Data;
            }
            else
            {
                pParameters = new object[1];
                pParameters[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pParameters);

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();

                return com.AS_DataRequest(ProviderName, pParameters);

            }
            catch (TimeoutException tie)
            {
                // A timeout is neither retried nor followed by a reconnect. Only the inactivity
                // text is reported.
                throw new COMException(tie.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_GetParams and AS_RowRequest: one reconnect and retry on a
        /// communication failure, and a COMException with the inactivity text on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The only IAppServer member with no reconnect. A communication failure is reported with
        /// the exception's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region IAppServerProxy Members

        /// <summary>
        /// Marshals the VARIANT input to an object array and returns the server's code. Connection
        /// failures come back as data rather than exceptions. A FaultException or any other error
        /// still throws a COMException.
        /// </summary>
        public int ProgramLogin([MarshalAs(UnmanagedType.Struct)] object p_data_in, [MarshalAs(UnmanagedType.Struct)] out object p_data_out, [MarshalAs(UnmanagedType.BStr)] out string p_txtError)
        {
            object[] p_data_out_T;
            int miReturn;

            try
            {
                // Stored before the cast and the call. This happens even when the login then
                // fails, so InicializaServer replays the most recent input.
                g_data_in = p_data_in;
                object[] l_data_in_IN = (object[])p_data_in;

                miReturn = com.ProgramLogin(l_data_in_IN, out p_data_out_T, out p_txtError);

                p_data_out = p_data_out_T;

                return miReturn;

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                // On a lost connection the caller gets the integer 0 in place of an output array,
                // return code 0, and the exception text.
                p_data_out = 0;
                p_txtError = ce.Message;

                return 0;
            }
            catch (TimeoutException tie)
            {
                p_data_out = 0;
                p_txtError = tie.Message;

                return 0;
            }
            catch (Exception e)
            {
                // Unlike most methods here, this message omits the exception type name.
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// A DBNull input is sent as [""], and any other input must be an object array. Because
        /// that cast runs before the try block, a wrong type escapes as an unwrapped
        /// InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIns;
            if (pDataIN is System.DBNull)
            {
                pDataIns = new object[1];
                pDataIns[0] = "";
            }
            else
            {
                pDataIns = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUT_Aux;
                int miReturn = com.Generic(pDataIns, out pDataOUT_Aux);
                pDataOUT = pDataOUT_Aux;
                return miReturn;

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                // Communication failures are not retried here and are reported with the same
                // inactivity text as timeouts.
                throw new COMException(ce.GetType().FullName + Message);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }
        /// <summary>
        /// Returns the server's DateTime as is, with no retry on any failure.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                // The message format is type name, two spaces, then text, for example
                // "System.ServiceModel.CommunicationException" followed by the inactivity message.
                throw new COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        /// <summary>
        /// Fire-and-forget style call with the same error mapping as BuscarFechaServidor, without
        /// reconnecting.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        /// <summary>
        /// Unlike AS_DataRequest, the cast here is inside the try block, so a wrong input type is
        /// reported as a COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pArrProgramas = (object[])pArrPrograma;
                object[] pDataOUT_Aux;
                com.BuscarPathProgramaArreglo(pArrProgramas, pStParams, pStTipUsua, pStCodUsua, out pDataOUT_Aux);
                pDataOUT = pDataOUT_Aux;

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        /// <summary>
        /// Returns the server's integer result unchanged. Failures are only reported, never
        /// retried.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);


            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        /// <summary>
        /// The input cast happens inside the try block, so a non-array input is reported through
        /// the general catch.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {

            try
            {
                com.AsignaEmpresa((object[])pDataIN);


            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        /// <summary>
        /// Returns the server's code, output array and error text. A communication failure is
        /// answered by reconnecting and resending.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            #region EjecutarSQL
            // This temporary only serves the first attempt, and the retry path declares its own
            // locals.
            object[] pData_out_Aux;	

			int miReturn;
            try
            {
                object[] l_data_in_IN = (object[])pDataIN;

                miReturn = com.EjecutarSQL(l_data_in_IN, out pData_out_Aux, out pStError);
                

                pDataOUT = pData_out_Aux;

                return miReturn;

            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                // The input is cast again after reconnecting, and the SQL is sent a second time.
                // After a timeout below it is not, because the server may still be running it.
                InicializaServer();

                object[] l_data_in_IN = (object[])pDataIN;

                object[] p_data_out_1;
                int miReturn1;

                miReturn1 = com.EjecutarSQL(l_data_in_IN, out p_data_out_1, out pStError);
                

                pDataOUT = p_data_out_1;

                return miReturn1;

            }
            catch (TimeoutException tie)
            {
                InicializaServer();

                throw new COMException(tie.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
            #endregion
        }
        /// <summary>
        /// Matches ProgramLogin in its failure handling: no reconnect, and a lost connection or
        /// timeout returns 0 with pDataOut set to the integer 0 and the message in pStError.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            #region Procesar
            try
            {
                object[] l_data_in_IN = (object[])pDataIn;
                object[] p_data_out_T;

                int miReturn = com.Procesar(l_data_in_IN, out p_data_out_T, out pStError);

                pDataOut = p_data_out_T;

                return miReturn;


            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                pDataOut = 0;
                pStError = ce.Message;

                return 0;
            }
            catch (TimeoutException tie)
            {
                pDataOut = 0;
                pStError = tie.Message;

                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
            #endregion
        }
        /// <summary>
        /// The only IAppServerProxy method that reconnects and resends on both communication
        /// failures and timeouts. A failure in either resend propagates unwrapped.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            #region Progreso

            object[] p_data_out_T;	

			int miReturn;
            try
            {
                object[] l_data_in_IN = (object[])pDataIn;

                miReturn = com.Progreso(l_data_in_IN, out p_data_out_T, out pStError);

                pDataOut = p_data_out_T;

                return miReturn;


            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();

                 object[] l_data_in_IN = (object[])pDataIn;
                 object[] p_data_out_1;
                 int miReturn1;

                 miReturn1 = com.Progreso(l_data_in_IN,out p_data_out_1, out pStError);

                pDataOut = p_data_out_1;

                return miReturn1;


            }
            catch (TimeoutException tie)
            {
                // Unlike EjecutarSQL, a timeout here leads to a full second request on the rebuilt
                // channel.
                InicializaServer();

                 object[] l_data_in_IN = (object[])pDataIn;
                 object[] p_data_out_2;
                 int miReturn2;

                miReturn2 = com.Progreso(l_data_in_IN, out p_data_out_2, out pStError);

                pDataOut = p_data_out_2;

                return miReturn2;


            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
            #endregion
        }
        /// <summary>
        /// No reconnect or retry. Communication failures and timeouts both report the inactivity
        /// text.
        /// </summary>
        public int Simulacion(object pDataIn, out object pDataOut, out string pStError)
        {

            try
            {
                object[] l_data_in_IN = (object[])pDataIn;
                object[] p_data_out_T;

                int miReturn = com.Simulacion(l_data_in_IN, out p_data_out_T, out pStError);

                pDataOut = p_data_out_T;

                return miReturn;


            }
            catch (FaultException foe)
            {
                throw new COMException(foe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException tie)
            {
                throw new COMException(tie.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);

            }
        }
        #endregion

        #region Event Handling Methods
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// A faulted channel is aborted because WCF throws when Close is called on a channel in the
        /// Faulted state. Otherwise Close lets the session end normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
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
