/*
 * Exposes a WCF service to COM clients through a COM-visible class that forwards each call to a
 * service channel. Along the way it turns COM-style arguments such as DBNull, scalars and plain
 * objects into the object[] shapes the contract expects, and turns failures into COMException.
 * Set_Appserver must run first: it stores two values, aborts any earlier channel and builds a new
 * one, so `com` stays null until then. ProgramLogin keeps its input so that InicializaServer can
 * later rebuild the channel and send the same login again. On connection failures, and in two
 * methods also on timeouts, some AS_ methods reconnect this way and retry once, while the rest
 * only raise a COMException, often with the fixed inactivity message.
 */
using System;
using System.Runtime.InteropServices;

namespace KBpMzModBD
{
    /// <summary>
    /// The fixed GUID and ProgId are how COM clients identify and create this class. AutoDual makes
    /// COM generate a dual class interface from the public members, so adding, removing or
    /// reordering public methods changes what those clients see.
    /// </summary>
    [Guid("26955782-25F1-4848-A198-FE32214A8324")]
    [ProgId("KBpMzModBD.KBpMzMod")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KBpMzMod : IAppServerGateway, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Every forwarding method dereferences this channel. Before Set_Appserver it is null, so
        /// the resulting NullReferenceException reaches a general catch and comes back as a
        /// COMException.
        /// </summary>
        ServiceReference.IKBpMzModWCF com;

        /// <summary>
        /// Used as the COM error text for timeouts and, in several methods, for communication
        /// failures. It is appended directly to the exception's type name: with no separator in the
        /// AS_ methods and Generic, and with two spaces in the later methods.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Set on every ProgramLogin call, including failed ones, and replayed by InicializaServer
        /// on each reconnect.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receives the output of the replayed login; nothing in this class reads it afterwards.
        /// </summary>
        object g_data_out;
        /// <summary>
        /// Holds the error text of the replayed login; it becomes the COMException message when
        /// that login returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// This value and g_valueB are the arguments last given to Set_Appserver, kept so that a
        /// reconnect builds the channel the same way.
        /// </summary>
        string g_valueA;
        string g_valueB;
        #region IAppServer Members

        /// <summary>
        /// Creates no channel; callers get a working object only after Set_Appserver.
        /// </summary>
        public KBpMzMod()
        {

        }

        /// <summary>
        /// Reconnects in a fixed order: build a new channel from the stored values, then log in on
        /// it with the stored input before the caller's operation is retried. The contract requires
        /// a session, so the new channel carries a new session and the login has to be sent on it.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // A return of 1, also given when ProgramLogin catches a connection or timeout error,
            // is treated as a failed login and raised as a COM error.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object lo_Retorno;
            // FaultException derives from CommunicationException, so its catch must stay first;
            // otherwise service faults would trigger a reconnect and retry instead of being
            // reported.
            try
            {
                lo_Retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop passes to the
                // client as a null variant rather than an empty one.
                if (lo_Retorno == null)
                    return System.DBNull.Value;
                return lo_Retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry runs inside the catch block, so an exception from InicializaServer or
                // from this second call leaves the method directly: sibling catch clauses do not
                // handle it. ErrorCount and OwnerData then come from the second call.
                InicializaServer();
                lo_Retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (lo_Retorno == null)
                    return System.DBNull.Value;
                return lo_Retorno;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                lo_Retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (lo_Retorno == null)
                    return System.DBNull.Value;
                return lo_Retorno;
            }
            catch (Exception ex)
            {
                // The full type name is joined to the message with no space, for example
                // "System.InvalidCastException" followed directly by its text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object lo_Retorno;
            // A null command text is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            // DBNull is replaced by "", which the next step wraps, so the service receives { "" }.
            if (Params is System.DBNull)
                Params = "";

            object[] ls_Params;
            // Any scalar, including null, is wrapped in a one-element array.
            if (Params is System.Object[])
                ls_Params = (object[])Params;
            else
            {
                // For example, Params = 5 becomes { 5 }, while an existing object[] such as { 1, 2
                // } is sent unchanged.
                ls_Params = new object[1];
                ls_Params[0] = Params;
            }

            try
            {
                lo_Retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ls_Params, ref OwnerData);
                // Params is set to "" after every successful call, so any array the service
                // returns through ls_Params never reaches the COM caller.
                Params = "";
                return lo_Retorno;
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                lo_Retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ls_Params, ref OwnerData);
                Params = "";
                return lo_Retorno;
            }
            catch (System.TimeoutException)
            {
                // Unlike most methods here, AS_GetRecords also reconnects and retries on a
                // timeout, just as AS_ApplyUpdates does.
                InicializaServer();
                lo_Retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ls_Params, ref OwnerData);
                Params = "";
                return lo_Retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] ls_Data;
            // Data must be DBNull or an object array. Unlike AS_GetRecords, scalars are not
            // wrapped, and this cast runs before the try, so an InvalidCastException from it is
            // not converted to a COMException.
            if (!(Data is System.DBNull))
                ls_Data = (object[])Data;
            else
            {
                ls_Data = new object[1];
                ls_Data[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, ls_Data);
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only connection failures are retried here. A timeout is reported with the
                // inactivity message instead of reconnecting.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, ls_Data);
            }
            catch (System.TimeoutException ex)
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
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The same single reconnect-and-retry as AS_DataRequest; a second failure escapes
                // the method directly.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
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
                // OwnerData travels both ways: the caller's value is sent, and the service's value
                // replaces it.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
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
                // Row is forwarded as received, with no DBNull or array conversion.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects: a communication failure becomes a COMException carrying the WCF
        /// message, and the channel is left as it is. Neither CommandText nor Params is normalised
        /// here.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            // Both values are stored before the channel is built, so InicializaServer can rebuild
            // it with the same arguments.
            g_valueA = valueA;
            g_valueB = valueB;
            // The previous channel is aborted before it is replaced; every reconnect through
            // InicializaServer passes through here.
            if (com != null)
                ((System.ServiceModel.ICommunicationObject)com).Abort();
            // Only the wrapper's Channel is kept; how the two values are used to reach the service
            // is up to ServiceWrapper.
            com = new KactusDiscovery.ServiceWrapper<KBpMzModBD.ServiceReference.IKBpMzModWCF>(valueA, valueB).Channel;
        }
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so the input is kept for later replays even if this
                // login fails.
                g_data_in = p_data_in;
                System.Object[] ls_data_out;
                // A non-array input throws InvalidCastException here, inside the try. The general
                // catch then reports it with its message only, without the type name used
                // elsewhere.
                System.Object[] ls_data_in = (System.Object[])p_data_in;
                int li_sal_ProgramLogin = this.com.ProgramLogin(ls_data_in, out ls_data_out, out p_txtError);
                p_data_out = ls_data_out;
                // The service's return value is passed through unchanged; InicializaServer treats
                // 1 as a failed login.
                return li_sal_ProgramLogin;
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Connection and timeout failures are reported through the out values and a 1
                // return, as a failed login, instead of an exception.
                p_data_out = 0;
                // p_data_out is a boxed 0 here, not an array, so callers have to check the return
                // code before reading it.
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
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
            object[] ls_pDataIN;
            // DBNull becomes { "" }. Any other value is cast outside the try, so it must already
            // be an object array.
            if (pDataIN is System.DBNull)
            {
                ls_pDataIN = new object[1];
                ls_pDataIN[0] = "";
            }
            else
                ls_pDataIN = (System.Object[])pDataIN;

            try
            {
                object[] ls_pDataOUT;
                int li_sal_Generic = this.com.Generic(ls_pDataIN, out ls_pDataOUT);
                pDataOUT = ls_pDataOUT;

                return li_sal_Generic;
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Generic never reconnects; both communication failures and timeouts report the
                // inactivity message with no separator.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        #endregion

    

        public void Dispose()
        {

            if (com != null)
            {
                // Closing a faulted WCF channel throws, so a faulted channel is aborted and any
                // other is closed. The field is not cleared afterwards.
                System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }

        }

        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the service's date and time; failures are reported with two spaces
                // between the type name and the message.
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                // The program code is passed as given, with no null handling.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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

                // This cast is inside the try, so a non-array value becomes a COMException such as
                // "System.InvalidCastException  " followed by its message.
                object[] ls_pArrPrograma = (object[])pArrPrograma;
                object[] ls_pDataOUT;
                this.com.BuscarPathProgramaArreglo(ls_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out ls_pDataOUT);
                pDataOUT = ls_pDataOUT;

            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                object[] ls_pDataIN = (object[])pDataIN;
                // The service's integer result is returned as is.
                return this.com.GenerarRMT(ls_pDataIN);
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                // The input must be an object array; the service call returns nothing.
                Object[] ls_pDataIN = (object[])pDataIN;
                this.com.AsignaEmpresa(ls_pDataIN);
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                object[] ls_pDataIN = (object[])pDataIN;
                object[] ls_pDataOUT;
                // pStError comes straight from the service, and the return code is passed through
                // without being interpreted.
                int li_Retorno = this.com.EjecutarSQL(ls_pDataIN, out ls_pDataOUT, out pStError);
                pDataOUT = ls_pDataOUT;
                return li_Retorno;
            }
            catch (System.ServiceModel.FaultException fee)
            {
                throw new COMException(fee.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // The channel is rebuilt for the next call, but the statement is not run again:
                // it may have reached the server before the connection dropped.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.TimeoutException ex)
            {
                // If InicializaServer fails here, its own COMException with the login error text
                // is raised instead of the inactivity message.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
    }


    /// <summary>
    /// COM-visible interface with its own GUID that KBpMzMod implements. It lists channel setup,
    /// login and the application calls that follow it.
    /// </summary>
    [Guid("C9C7B0F1-586F-4AD0-B4E7-4699B7F8344F")]
    [ComVisible(true)]
    public interface IAppServerGateway
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel they all use.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);

    }
}
