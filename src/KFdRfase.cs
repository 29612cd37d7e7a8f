/*
 * Exposes a remote application-server service to COM clients through a class that forwards each
 * call over a session-based service channel. Set_Appserver must run first to build the channel,
 * and ProgramLogin records its input so that later reconnects can log in again. Most forwarding
 * methods turn COM-style arguments such as DBNull or single values into the object arrays the
 * contract expects, call the channel, and turn failures into COMException. On a
 * CommunicationException that is not a fault, a method other than ProgramLogin calls
 * InicializaServer, which rebuilds the channel from the stored server and service and replays the
 * login, then repeats its own call once. Dispose closes or aborts whatever channel is current.
 */
namespace KFdRfaseBD
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    using KFdRfaseBD.ServiceReference;
    using KactusDiscovery;
    using Midas;

    /// <summary>
    /// COM-visible contract for the session and data calls; the fixed Guid is how COM identifies
    /// the interface, so changing it or the order of its members changes what existing COM clients
    /// bind to.
    /// </summary>
    [Guid("24757CBB-6EF3-4830-B7C7-C18BEEB47B3E")]
    [ComVisible(true)]
    public interface IKFdRfase
    {
        /// <summary>
        /// valueA and valueB go together to the channel wrapper and are kept for reconnects; every
        /// forwarding method uses the channel built here, so this call has to come first.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// InicializaServer treats any nonzero result as a failed login and raises p_txtError as
        /// the exception message.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }


    /// <summary>
    /// COM clients create this class through the ProgId; AutoDual generates a class interface over
    /// its public members, which also exposes the AS_ methods that IKFdRfase does not declare.
    /// </summary>
    [Guid("2B8ED82F-E91F-4F50-B5E4-9F7E88B52332")]
    [ProgId("KFdRfaseBD.KFdRfase")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KFdRfase : IKFdRfase, IAppServer, IDisposable
    {
        /// <summary>
        /// Appended to the exception type name whenever a call times out, so COM callers see a
        /// session-expired text for every timeout, whatever its cause.
        /// </summary>
        string SessionExpiredMessage = "Su Sesión ha expirado, por favor ingrese nuevamente";

        // Esto es para que en caso de Eliminacion de la sesión inicie nuevamente la sesion en forma automatica
        private IAppServerService com;
        /// <summary>
        /// Login input stored by ProgramLogin so that InicializaServer can replay the same login on
        /// a fresh channel; g_data_out and g_Txterror only receive the replayed login's outputs.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// These hold the server and the service from the last Set_Appserver call, so a reconnect
        /// builds the channel against the same endpoint.
        /// </summary>
        private string g_server;
        private string g_service;

        public KFdRfase()
        {
        }

        /// <summary>
        /// Relies on earlier Set_Appserver and ProgramLogin calls having stored the endpoint and
        /// the login input. The contract requires a session, so the new channel starts a new one,
        /// and the replayed login runs on it before the caller's call is repeated.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_service);
            // A nonzero login result throws with the service's error text; because this runs
            // inside a caller's catch block, that COMException leaves the caller as thrown, and
            // the original call is not retried.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_server = valueA;
            g_service = valueB;
            // This replaces the channel reference, aborting the channel it replaces. Later calls,
            // including retries after a reconnect, use this new channel.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IAppServerService>(valueA, valueB).Channel;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // The catch order matters: FaultException derives from CommunicationException, so it
            // must come first or service-side faults would trigger a reconnect; TimeoutException
            // is not a CommunicationException and gets its own clause.
            try
            {
                object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM interop hands to the caller as a
                // Null variant rather than an empty one.
                return valor == null ? DBNull.Value : valor;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Exactly one reconnect and one retry; an exception from either leaves the method
                // as thrown, since the sibling catch clauses do not cover code inside this catch
                // block.
                InicializaServer();
                object valor = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return valor == null ? DBNull.Value : valor;
            }
            catch (System.TimeoutException e)
            {
                // The message is the exception type's full name followed directly by
                // SessionExpiredMessage, with no separator between them.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                // Any other exception becomes a COMException whose message starts with the
                // exception type name; this includes the NullReferenceException raised when no
                // Set_Appserver call has built the channel yet.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] objparam;
            // A null CommandText is sent as an empty string.
            if (CommandText == null) CommandText = "";
            // DBNull becomes "" here and is then wrapped like any non-array value, so DBNull
            // arrives at the service as {""} and 7 as {7}; an object[] is sent as it is.
            if (Params is System.DBNull) Params = "";
            if (Params is object[] && !(Params is DBNull))
            {
                objparam = (object[])Params;
            }
            else
            {
                objparam = new object[1];
                objparam[0] = Params;
            }
            try
            {
                object retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objparam, ref OwnerData);
                // The caller's Params is set to an empty string after the call, so whatever the
                // service writes back into objparam does not reach the caller.
                Params = "";
                return retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry reuses objparam as normalised above.
                InicializaServer();
                object retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objparam, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objparam;
            // DBNull is sent as {""}; any other value is cast to object[] here, before the try, so
            // a non-array Data throws InvalidCastException as is rather than as a COMException.
            if(!(Data is System.DBNull))
                objparam = (object[])Data;
            else
            {
                objparam = new object[1];
                objparam[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, objparam);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single reconnect and retry as in AS_ApplyUpdates, with the already
                // converted objparam.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, objparam);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData passes by reference straight to the channel, so the caller gets back
                // whatever the service writes into it, on the first attempt or on the retry.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded as received, with no DBNull or array conversion.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Unlike AS_GetRecords, Params is passed through by reference unchanged, so the
                // caller receives the value the service writes back.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }



        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // No reconnect branch here: InicializaServer calls this method, so every failure
            // becomes a COMException carrying only the original message, without the type name.
            try
            {
                // Stored before the call, so even the input of a login that fails or throws is
                // what InicializaServer replays later.
                g_data_in = p_data_in;
                // The cast is inside the try, so a non-array input surfaces as a COMException from
                // the last clause.
                object[] param = (object[])p_data_in;
                object[] param2;
                int res = com.ProgramLogin(param, out param2, out p_txtError);
                p_data_out = param2;
                return res;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Opened)
                    //Si esta abierto el canal es porque la comunicacion con el servidor se perdio
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] param;
            // DBNull becomes {""}; other input is cast before the try, so a non-array value throws
            // InvalidCastException as is.
            if (pDataIN is DBNull) {
                param = new object[1];
                param[0] = "";
            } else
                param = (object[])pDataIN;

            object[] param2;
            int res;
            try
            {
                res = com.Generic(param, out param2);
                pDataOUT = param2;
                return res;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                res = com.Generic(param, out param2);
                pDataOUT = param2;
                return res;
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        public DateTime BuscarFechaServidor()
        {
            try
            {
                // The service's DateTime is returned without conversion.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.BuscarFechaServidor();
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // For void operations the retry below simply repeats the call; a success there
                // ends the method normally.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            object[] param, param2;
            try
            {
                // The cast sits inside the try, so bad input reaches the caller as a COMException
                // naming InvalidCastException.
                param = (object[])pArrPrograma;
                com.BuscarPathProgramaArreglo(param, pStParams, pStTipUsua, pStCodUsua, out param2);
                pDataOUT = param2;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because a variable assigned inside a try block is not
                // definitely assigned in its catch clauses.
                param = (object[])pArrPrograma;
                com.BuscarPathProgramaArreglo(param, pStParams, pStTipUsua, pStCodUsua, out param2);
                pDataOUT = param2;
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            object[] param;
            try
            {
                // The service's integer result is returned unchanged from either attempt.
                param = (object[])pDataIN;
                return com.GenerarRMT(param);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                param = (object[])pDataIN;
                return com.GenerarRMT(param);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            object[] param;
            try
            {
                // Same pattern as BuscarPathProgramaArreglo: a non-array input becomes a
                // COMException, and the retry casts again after reconnecting.
                param = (object[])pDataIN;
                com.AsignaEmpresa(param);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                param = (object[])pDataIN;
                com.AsignaEmpresa(param);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] param, param2;
            int res;
            try
            {
                param = (object[])pDataIN;
                // The result, the output array and pStError all come from the service unchanged;
                // pStError is only assigned when a call returns, which is why the catch clauses
                // that throw compile without assigning it.
                res = com.EjecutarSQL(param, out param2, out pStError);
                pDataOUT = param2;
                return res;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                param = (object[])pDataIN;
                res = com.EjecutarSQL(param, out param2, out pStError);
                pDataOUT = param2;
                return res;
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.SessionExpiredMessage);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// A faulted channel is aborted because Close on a faulted channel throws; any other state
        /// is closed normally, which also ends the service session. The com reference is kept after
        /// this.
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
    }

}
