/*
 * Exposes a COM object that implements the Midas IAppServer interface and IKNmConch by forwarding
 * every call to a WCF channel held in com, turning COM variants into the object arrays the service
 * contract expects. Set_Appserver must run first to build the channel, and ProgramLogin should
 * follow, since InicializaServer replays the server address and login input they store. Service
 * faults and other errors are rethrown as COMException. On communication failures or timeouts, a
 * few methods rebuild the channel, log in again and retry the call once, while the rest report the
 * inactivity text kept in Message. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using KactusDiscovery;
using System.ServiceModel;


namespace KNmConchBD
{    
    /// <summary>
    /// ClassInterfaceType.AutoDual makes every public member, including those of both interfaces,
    /// callable from COM through a generated dual class interface.
    /// </summary>
    [Guid("43F54798-B9AC-429C-A0BD-BED953610A80")]
    [ProgId("KNmConchBD.KNmConch")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
                
    public class KNmConch : IKNmConch, Midas.IAppServer, IDisposable
    {                
        /// <summary>
        /// Holds the last login input and its output. InicializaServer replays g_data_in after it
        /// rebuilds the channel, and g_data_out only receives the result of that replayed login.
        /// </summary>
        private object g_data_in, g_data_out;
        /// <summary>
        /// Holds the error text from the replayed login, used as the COMException message when that
        /// login returns 1.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Holds the endpoint values from the latest Set_Appserver call, which InicializaServer
        /// reuses to build a fresh channel.
        /// </summary>
        private String g_server;
        private String g_service;
        /// <summary>
        /// Forwards the update to the service. On a communication failure or timeout it rebuilds
        /// the channel, logs in again through InicializaServer and repeats the call once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object pData;
                pData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount , ref OwnerData);
                // A null result is replaced by DBNull.Value, which COM interop marshals as a null
                // variant instead of an empty one.
                if (pData == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return pData;
                }
            }
            catch (FaultException Ex)
            {
                // FaultException derives from CommunicationException, so this catch has to stay
                // ahead of the next one. A service fault is reported with its own message and is
                // never retried.
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                InicializaServer();
                // The retry runs inside the catch block, so an exception it throws escapes
                // unwrapped instead of reaching the catch blocks below.
                object pData;
                pData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount , ref OwnerData);
                if (pData == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return pData;
                }                                
            }
            catch (TimeoutException)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                InicializaServer();
                // Timeout recovery works the same way, and ErrorCount and OwnerData take their
                // values from this second call.
                object pData;
                pData = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount , ref OwnerData);
                if (pData == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return pData;
                }                
            }
            catch (Exception Ex)
            {
                // Any other error is wrapped with its type name directly followed by its message,
                // with no separator between them.
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }

        }


        /// <summary>
        /// Normalizes the COM inputs before calling the service: a null CommandText becomes an
        /// empty string and Params becomes an object array. It then recovers from communication
        /// failures and timeouts the same way as AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params first turns into an empty string, and the next step wraps any
            // non-array value. For example, DBNull gives [""], a single value 5 gives [5], and an
            // object array passes through unchanged.
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] pData;
            if (Params is object[])
            {
                pData = (object[])Params;
            }
            else
            {
                pData = new Object[1];
                pData[0] = Params;
            }
         
            try
            {                
               object RowData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pData, ref OwnerData);
                // Params is reset to an empty string on return, so values the service wrote back
                // into pData are not handed to the caller.
                Params = "";
               return RowData;                
            }
            catch (FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                InicializaServer();
                object RowData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pData, ref OwnerData);
                Params = "";
                return RowData;
            }
            catch (TimeoutException)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                InicializaServer();
                // Timeout recovery is identical, and RecsOut and OwnerData come from this second
                // call.
                object RowData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pData, ref OwnerData);
                Params = "";
                return RowData;                                
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName +Ex.Message);
            }
        }

        /// <summary>
        /// Recovers only from communication failures, by logging in again and retrying once. A
        /// timeout is reported with the inactivity text instead.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pData;
            // The cast runs before the try block, so a Data value that is neither DBNull nor an
            // object array raises InvalidCastException straight to the caller, not a COMException.
            if (!(Data is DBNull))
            {
                pData = (object[])Data;
            }
            else 
            {
                pData = new Object[1];
                pData[0] = "";
            }
            try
            {                
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pData);                
            }
            catch (TimeoutException e)
            {
                // The timeout's own message is dropped. The text is the exception type name joined
                // to Message with no space.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Uses the same error policy as AS_DataRequest: a retry after logging in again on a
        /// communication failure, and the inactivity text on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Passes OwnerData by reference through to the service. Its recovery matches
        /// AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Row goes to the service as a plain object with no array conversion. Its recovery matches
        /// AS_GetProviderNames.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other IAppServer methods it never retries: a communication failure is
        /// reported with its own message, and a timeout with the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params,  ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {                                
                throw new System.Runtime.InteropServices.COMException(c.Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Inactivity text shown to COM callers when a call fails on a broken or timed-out channel
        /// and is not retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
       
        /// <summary>
        /// Logs in on the current channel and reports failures in two ways. A fault or an
        /// unexpected error throws COMException, while a communication failure or timeout returns
        /// 0, with the exception message in p_txtError and a boxed 0 in p_data_out.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast and the call, so InicializaServer can replay this exact
                // input after rebuilding the channel, even when this attempt fails.
                g_data_in = p_data_in;
                Object[] pDataIN;
                pDataIN = (Object[])p_data_in;
                object[] pData;
                int Result = com.ProgramLogin(pDataIN, out pData, out p_txtError);
                // The service's array comes back boxed as an object for the COM caller.
                p_data_out = pData;
                return Result;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                p_data_out = 0;
                p_txtError = c.Message;
                return 0;
            }
            catch (TimeoutException e)
            {                
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception Ex)
            {                
                // Unlike the other methods, this message carries no exception type name.
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
        }

        /// <summary>
        /// Never retries. A DBNull input becomes the one-element array [""], and communication
        /// failures or timeouts surface as the type name joined to the inactivity text with no
        /// separator.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pData;
            if (pDataIN is DBNull)
            {
                pData = new Object[1];
                pData[0] = "";
            }
            else
            {
                // This cast is outside the try block, so an input that is neither an array nor
                // DBNull fails with InvalidCastException instead of COMException.
                pData = (object[])pDataIN;
            }                                    
            try
            {      
                object[] pArrDataOUT;
                int Result = com.Generic(pData, out pArrDataOUT);
                pDataOUT = pArrDataOUT;
                return Result;
                
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }            
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's date and time. From this method on, the wrappers separate the
        /// exception type name from the message with two spaces and do not retry.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {            
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }            
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " +Ex.Message);
            }            
        }

        /// <summary>
        /// Sends only the program code, and the service returns nothing, so success is simply the
        /// absence of an exception.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg); 
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + Message);                
            }
            catch (TimeoutException e)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);                            
            }            
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Casts the program array, calls the service and boxes the returned array into pDataOUT.
        /// pDataOUT is set only on success, since every failure path throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT )
        {
            try
            {
                Object[] pData;
                pData = (Object[])pArrPrograma;
                object[] pArrDataOUT;
                com.BuscarPathProgramaArreglo(pData, pStParams, pStTipUsua, pStCodUsua, out pArrDataOUT);
                pDataOUT = pArrDataOUT;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);                                
            }            
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result as is. Because the cast is inside the try block, a
        /// non-array input is reported as a COMException that names InvalidCastException.
        /// </summary>
        public int GenerarRMT(object pDataIN  )
        {
            try
            {
                object[] pData;
                pData = (Object[])pDataIN;
                return com.GenerarRMT(pData);
             }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
               
            }           
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Passes the input array through and returns no result. Its error handling matches
        /// GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pData;
                pData = (Object[])pDataIN;
                com.AsignaEmpresa(pData);               
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException c)
            {
                // Tipicamente con conch ocurre al usar tempo de inactividad
                throw new System.Runtime.InteropServices.COMException(c.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }            
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }

        /// <summary>
        /// Among the IKNmConch methods, only this one recovers: on a communication failure or
        /// timeout it logs in again, repeats the cast and the call once, and returns the second
        /// result.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pData;
                pData = (Object[])pDataIN;
                object[] pArrDataOUT;
                int Result = com.EjecutarSQL(pData, out pArrDataOUT, out pStError);
                pDataOUT = pArrDataOUT;
                return Result;
            }
            catch (System.ServiceModel.FaultException Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {                
                // Tipicamente con conch ocurre al usar tempo de inactividad
                InicializaServer();
                // pDataIN is cast again because the pData from the try block is out of scope here.
                object[] pData;
                pData = (Object[])pDataIN;
                object[] pArrDataOUT;
                int Result = com.EjecutarSQL(pData, out pArrDataOUT, out pStError);
                pDataOUT = pArrDataOUT;
                return Result;                         
                
                
            }
            catch (TimeoutException)
            {
                // Si se cae el servicio o se apaga el equipo con el servidor levantado 
                InicializaServer();
                object[] pData;
                pData = (Object[])pDataIN;
                object[] pArrDataOUT;
                int Result = com.EjecutarSQL(pData, out pArrDataOUT, out pStError);
                pDataOUT = pArrDataOUT;
                return Result;                                
            }        
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.GetType().FullName + "  " + Ex.Message);
            }
        }
        /// <summary>
        /// Rebuilds the channel from the stored endpoint and then sends the saved login on it. The
        /// contract uses SessionMode.Required, so each new channel starts a new session.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_service);
            // A result of 1 is treated as a failed login and thrown with the service's error text.
            // The 0 that ProgramLogin returns on a communication failure or timeout does not
            // match, so the caller goes on to retry on the new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Each call aborts the previous channel, if any, then creates a new one and replaces com.
        /// </summary>
        public void Set_Appserver(string server, string service )
        {
            // Stored before the channel is built, so a later InicializaServer can rebuild it with
            // the same values.
            g_server = server;
            g_service = service;               
            // Abort, unlike Close, neither waits nor throws on a faulted channel, so replacing a
            // broken channel cannot fail at this step.
            if (com != null)
            {
                ((System.ServiceModel.IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<ServiceReference.IKNmConchWCF>(server, service).Channel;
        }
        /// <summary>
        /// Shared by every forwarding method. It is null until Set_Appserver runs, and calls made
        /// before then fail with a NullReferenceException that the general catch wraps in
        /// COMException.
        /// </summary>
        ServiceReference.IKNmConchWCF com;
       
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel throws, so a faulted channel has to be aborted
                // instead.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    // aborta el cliente en caso de fallar el servidor
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    // Cierra el cliente en caso de funcionar los servicios
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }

    }
}
