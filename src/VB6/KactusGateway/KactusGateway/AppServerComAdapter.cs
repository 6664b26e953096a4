/*
 * Exposes a COM object that forwards each call from a COM client to a WCF channel typed as
 * IGatewayWcfService. It reshapes COM variants such as DBNull or single values into the object[]
 * parameters the service contract needs, then hands the results back as plain objects.
 * Set_Appserver must run first to build the channel and remember server and port. ProgramLogin
 * then stores its input so InicializaServer can rebuild the channel and replay the login. On
 * CommunicationException some methods call InicializaServer and retry once; every other failure
 * becomes a COMException. Dispose closes the channel, or aborts it if faulted.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusGateway.ServiceReference;

namespace KactusGateway
{
    /// <summary>
    /// COM clients create this class through the ProgId. AutoDual also generates a dual class
    /// interface over every public member, alongside the two implemented interfaces.
    /// </summary>
    [ComVisible(true)]
    [Guid("ED5805B6-DC62-4938-B978-89B4DC1C9A77")]
    [ProgId("KNmItuyaBD.KNmItuya")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class AppServerComAdapter : Midas.IAppServer, KactusGateway.IAppServerComAdapter, IDisposable
    {

        /// <summary>
        /// Null until Set_Appserver runs, and replaced by each reconnect. Every forwarding call
        /// goes through it, so a call made before Set_Appserver fails with NullReferenceException,
        /// which the generic handlers wrap into a COMException.
        /// </summary>
        private IGatewayWcfService com;
        /// <summary>
        /// Appended to the exception type name for timeout and communication failures. Some methods
        /// join the two with no separator, e.g. "System.TimeoutException" directly followed by this
        /// text; others put two spaces between them.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input passed to ProgramLogin, kept so InicializaServer can replay the same login on
        /// a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Outputs of the replayed login. Only g_Txterror is read afterwards, as the COMException
        /// message when the replay returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        private string g_server;
        private string g_port;

        #region IAppServer Members

        /// <summary>
        /// A null service result is returned as DBNull.Value, so the COM caller receives a Null
        /// variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException and must be caught first.
                // Errors reported by the service surface with their own message and never trigger
                // a reconnect.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, logs in again and retries once. An exception thrown by the
                // retry is not caught by the sibling handlers below, so it propagates to the
                // caller unwrapped.
                this.InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (System.TimeoutException ex3)
            {
                // Timeouts are not retried here, unlike in AS_GetRecords.
                throw new System.Runtime.InteropServices.COMException(ex3.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Normalizes COM inputs before the call. A null CommandText becomes "". For Params, DBNull
        /// becomes "" and is then wrapped as {""}; an object[] passes through unchanged; any other
        /// value, e.g. 5, is wrapped as {5}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] object_Params;
            if ((Params is object[]) && !(Params is System.DBNull))
            {
                object_Params = (object[])Params;
            }
            else
            {
                object_Params = new object[1] { Params };
            }

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref object_Params, ref OwnerData);
                // The caller's ref Params is reset to "". Whatever the service wrote back into
                // object_Params is not copied out; only RecsOut, OwnerData and the result reach
                // the caller.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref object_Params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                // The only method that also treats a timeout as a reason to reconnect and retry.
                this.InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref object_Params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// DBNull becomes {""}. Any other non-array value fails the cast before the try block, so
        /// it reaches the caller as a plain InvalidCastException, not as a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] object_Data;
            if (Data is System.DBNull)
            {
                object_Data = new object[1] { "" };
            }
            else
            {
                object_Data = (object[])Data;
            }

            try
            {
                return com.AS_DataRequest(ProviderName, object_Data);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_DataRequest(ProviderName, object_Data);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetProviderNames()
        {

            try
            {
                // Same reconnect-and-retry-once pattern as AS_DataRequest.
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Row is forwarded as received, without reshaping.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Never reconnects. Communication failures become a COMException carrying the original
        /// message, and Params is forwarded without normalization.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new System.Runtime.InteropServices.COMException(ex2.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }
        #endregion


        #region IAppServerComAdapter Members

        /// <summary>
        /// Leaves the channel null; COM clients must call Set_Appserver before anything else.
        /// </summary>
        public AppServerComAdapter()
        {
        }
        /// <summary>
        /// Rebuilds the channel from the remembered server and port, then replays the stored login.
        /// Only a result of 1 raises an error. A replay that hits a communication error or a
        /// timeout returns 0 from ProgramLogin, so the caller's retry still goes ahead on the new
        /// channel.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_server, this.g_port);
            int resultado = this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror);
            if (resultado == 1)
            {
                throw new System.Runtime.InteropServices.COMException(this.g_Txterror);
            }
        }
        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_server = valueA;
            this.g_port = valueB;
            // The channel is obtained from KactusDiscovery.ServiceWrapper. Any later call to this
            // method, including one from InicializaServer, replaces it.
            this.com = new KactusDiscovery.ServiceWrapper<KactusGateway.ServiceReference.IGatewayWcfService>(valueA, valueB).Channel;
        }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so the input is kept for replay even when
                // this login fails.
                this.g_data_in = p_data_in;
                object[] array = (object[])p_data_in;
                // The same local array is passed in and then receives the service output, which is
                // handed back as p_data_out.
                int result = this.com.ProgramLogin(array, out array, out p_txtError);
                p_data_out = array;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                // Communication errors and timeouts do not throw here. They return 0, with
                // p_data_out set to a boxed 0 and the exception text placed in p_txtError.
                p_data_out = 0;
                p_txtError = ex2.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }
        /// <summary>
        /// DBNull input is sent as {""}. Communication failures are reported with the inactivity
        /// message and not retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] dataIN;
            if (pDataIN is DBNull)
            {
                dataIN = new object[1] { "" };
            }
            else
            {
                dataIN = (object[])pDataIN;
            }

            try
            {
                object[] dataOUT;
                int result = this.com.Generic(dataIN, out dataOUT);
                pDataOUT = dataOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + this.Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new System.Runtime.InteropServices.COMException(ex3.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Error messages join the type name and text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] dataOUT;
                // The cast sits inside the try block, so a non-array input surfaces as a
                // COMException whose message starts with System.InvalidCastException.
                object[] arrPrograma = (object[])pArrPrograma;

                this.com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataOUT);
                pDataOUT = dataOUT;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Same cast-inside-try handling as BuscarPathProgramaArreglo; no reconnect on
                // failure.
                object[] dataIN = (object[])pDataIN;
                int result = this.com.GenerarRMT(dataIN);
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // A non-array input becomes a COMException, as in GenerarRMT.
                object[] dataIN = (object[])pDataIN;
                this.com.AsignaEmpresa(dataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The only non-AS_ method that reconnects and retries after a CommunicationException.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataINArray = (object[])pDataIN;
                object[] dataOUT;
                int result = this.com.EjecutarSQL(pDataINArray, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // The input is cast again because the locals of the try block are out of scope in
                // the catch block.
                object[] pDataINArray = (object[])pDataIN;
                object[] dataOUT;
                int result = this.com.EjecutarSQL(pDataINArray, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return result;
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// No reconnect; a communication failure is reported with the inactivity message.
        /// </summary>
        public int progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataArray = (object[])pDataIn;
                object[] dataOut;
                int result = this.com.progreso(pDataArray, out dataOut, out pStError);
                pDataOut = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same error handling as progreso.
        /// </summary>
        public int procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataInArray = (object[])pDataIn;
                object[] dataOut;
                int result = this.com.procesar(pDataInArray, out dataOut, out pStError);
                pDataOut = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Casts the channel to IClientChannel to control its lifetime. Abort is used when the
        /// channel is Faulted, because Close on a faulted WCF channel throws.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }
    }
}
