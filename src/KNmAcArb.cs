/*
 * Bridges COM clients to a WCF service whose contract requires a session. Members convert their
 * COM arguments to the object[] shapes that IKNmAcArbWCF asks for, forward them over the one
 * channel held in com, and turn WCF failures into COMException. Set_Appserver opens that channel
 * and must come first; ProgramLogin should follow, because its input is kept for replay. When some
 * members lose the connection, InicializaServer reopens the channel with the stored Set_Appserver
 * arguments and repeats the login, and the member then retries its call once. Members differ in
 * whether they retry, in the wording of their errors, and in whether a network failure throws or
 * returns 0.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmAcArbBD.ServiceReference;

namespace KNmAcArbBD
{
    /// <summary>
    /// AutoDual exposes a class interface holding the members of both implemented interfaces, for
    /// early-bound and late-bound COM clients. COM clients create the object through the fixed Guid
    /// and ProgId, so changing either breaks existing registrations.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("1AB3F4AE-72F3-4E30-B2CA-42178C882379"), ProgId("KNmAcArbBD.KNmAcArb")]
    public class KNmAcArb : IServiceFacade, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, and replaced on every reconnect. The code casts it to
        /// IClientChannel for Abort, Close and State, so whatever ServiceWrapper.Channel returns
        /// must implement that interface.
        /// </summary>
        private IKNmAcArbWCF com;

        #region IAppServer Members
        /// <summary>
        /// After a timeout or a lost connection, this text is appended to the exception's type name
        /// and sent to the COM caller in place of the WCF message.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// g_data_in is written by every ProgramLogin call. InicializaServer replays it together
        /// with g_valueA and g_valueB. g_data_out and g_Txterror are only read inside
        /// InicializaServer, to judge and report the replayed login.
        /// </summary>
        private object g_data_in = null;
        private object g_data_out = null;
        private string g_Txterror = null;
        private string g_valueA = null;
        private string g_valueB = null;

        /// <summary>
        /// The contract requires a session, so a fresh channel starts a new session, and the login
        /// is repeated on it before the caller's operation is retried. A failed login throws
        /// COMException out of the catch block that called this method, so the retry does not run.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // A login result of 1 is taken as failure, and so is the boxed int 0 that ProgramLogin
            // puts in its output when the network drops again, so no retry runs on a session that
            // has not logged in.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
                throw new COMException(g_Txterror);
        }


        /// <summary>
        /// On a CommunicationException this reconnects and retries once. The retry is not guarded,
        /// so a second failure reaches the COM caller as a raw WCF exception. The update may
        /// already have been applied before a timeout, so a timeout is not retried and is
        /// reported with the inactivity message instead.
        /// </summary>
        public  object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                Object objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reference reaches COM as an Empty variant, while DBNull.Value reaches it
                // as Null, so callers see Null when the service returns nothing.
                return (objeto == null) ? DBNull.Value : objeto;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (objeto == null) ? DBNull.Value : objeto;
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
        }


        /// <summary>
        /// Normalises the COM arguments, because the contract needs a string command and an
        /// object[] parameter list. Null CommandText becomes "". DBNull Params becomes "" and is
        /// then wrapped, giving {""}. A scalar such as 5 becomes {5}, and an object[] passes
        /// unchanged. Afterwards Params always holds the array, so a caller that passed a scalar
        /// gets back a one-element array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull)
                Params = "";
            
            object[] _Params = null;
            if (Params is object[])
                _Params = (object[])Params;
            else
            {
                _Params = new object[1];
                _Params[0] = Params;
            }

            try
            {
                // The same _Params array is used for the first call and for any retry, so a retry
                // sends whatever the first call left in it.
                Object objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                // Values the service writes back into _Params reach the COM caller in Params.
                Params = _Params;
                return objeto;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = _Params;
                return objeto;
            }
            catch (TimeoutException )
            {
                InicializaServer();
                Object objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                Params = _Params;
                return objeto;
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
        }

        /// <summary>
        /// Data must be object[] or DBNull. DBNull becomes {""}, and null passes through as a null
        /// array. Any other type makes the cast throw InvalidCastException before the try, so that
        /// error reaches the caller without the COMException wrapping.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrObject;
            if (!(Data is DBNull))
                arrObject = (object[])Data;
            else
            {
                arrObject = new object[1];
                arrObject[0] = "";
            }
            
            try
            {
                return com.AS_DataRequest(ProviderName, arrObject);
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrObject);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
            
        }

        /// <summary>
        /// Takes no input, so a retry after reconnecting simply repeats the call.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();                
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
        }

        /// <summary>
        /// OwnerData goes to the service by reference, and whatever value the service hands back is
        /// passed on to the COM caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
        }

        /// <summary>
        /// Row is sent as it stands, without the DBNull or array conversion used by AS_GetRecords
        /// and AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
        }

        /// <summary>
        /// Params passes straight through, because this contract member takes object rather than
        /// object[]. A lost connection is not retried: it throws COMException with the bare WCF
        /// message and no type-name prefix.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
        }

        #endregion

        #region IServiceFacade Members

        /// <summary>
        /// Replaces the channel, aborting the previous one, and stores the arguments for later
        /// reconnects. Must be called before any other member.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            if (com != null)
                ((IClientChannel)com).Abort();
            g_valueA = valueA;
            g_valueB = valueB;
            // Only the Channel of the new ServiceWrapper is kept; com is assigned only after the
            // previous channel has been aborted.
            com = new ServiceWrapper<IKNmAcArbWCF>(valueA, valueB).Channel;
        }

        /// <summary>
        /// The input must be an object[]; otherwise the cast fails inside the try and comes out as
        /// COMException. The status comes straight from the service, and InicializaServer treats 1
        /// as a failed login. Network errors do not reconnect here, because a reconnect would call
        /// ProgramLogin again through InicializaServer.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so a later reconnect replays this input
                // even when this login fails.
                g_data_in = p_data_in;
                object[] temp = (object[])p_data_in;
                object[] temp2;
                int val = com.ProgramLogin(temp, out temp2, out p_txtError);
                p_data_out = temp2;
                return val;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                // Network failures return 0 with the message in p_txtError instead of throwing,
                // and p_data_out becomes the boxed int 0, not an array, which InicializaServer
                // takes as a failed reconnect.
                p_data_out = 0;
                p_txtError = Ex.Message;

                return 0;
            }
            catch (TimeoutException Ex)
            {
                p_data_out = 0;
                p_txtError = Ex.Message;

                return 0;
            }
            catch (Exception EX)
            {
                throw new COMException(EX.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes {""}. Any other type that is not object[] makes the cast throw
        /// InvalidCastException outside the try. Nothing here reconnects, so after a lost
        /// connection or a timeout the caller receives the inactivity message and must start over
        /// with Set_Appserver and ProgramLogin.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] temp;
            if (pDataIN is DBNull)
            {
                temp = new object[1];
                temp[0] = "";
            }
            else
                temp = (object[])pDataIN;

            try
            {
                object[] temp2;
                int val = com.Generic(temp, out temp2);
                pDataOUT = temp2;
                return val;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + EX.Message);
            }
        }

        /// <summary>
        /// Returns the server's date and time. There is no retry, and error texts join the type
        /// name and the message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// Sends the string through unchanged. There is no retry, so a lost connection reaches the
        /// caller as COMException with the inactivity message.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// The program array is cast inside the try, so input that is not an object[] comes out as
        /// COMException with InvalidCastException in its text.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] temp = (object[])pArrPrograma;
                object[] temp2;
                com.BuscarPathProgramaArreglo(temp, pStParams, pStTipUsua, pStCodUsua,out temp2);
                pDataOUT = temp2;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// Returns the service's int unchanged. Input that is not an object[] fails inside the try
        /// and is wrapped like any other error.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// There is no return value, so success is known only because no COMException was thrown.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// The cast is done again inside the retry branch so the retry works on the same input.
        /// As in AS_ApplyUpdates, a timeout is not retried, because the SQL may already have run.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] temp = (object[])pDataIN;
                object[] temp2;
                int val = com.EjecutarSQL(temp, out temp2, out pStError);
                pDataOUT = temp2;
                return val;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] temp = (object[])pDataIN;
                object[] temp2;
                int val = com.EjecutarSQL(temp, out temp2, out pStError);
                pDataOUT = temp2;
                return val;
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// There is no retry. A lost connection or a timeout throws COMException with the
        /// inactivity message, and the output array is passed back only on success.
        /// </summary>
        public int GenericMethod(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] temp = (object[])pDataIn;
                object[] temp2;
                int val = com.GenericMethod(temp, out temp2, out pStError);
                pDataOut = temp2;
                return val;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + "  " + Message);
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// Reconnects and retries once on a dropped connection or a timeout.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] temp = (object[])pDataIn;
                object[] temp2;
                int val = com.Progreso(temp, out temp2, out pStError);
                pDataOut = temp2;
                return val;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] temp = (object[])pDataIn;
                object[] temp2;
                int val = com.Progreso(temp, out temp2, out pStError);
                pDataOut = temp2;
                return val;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] temp = (object[])pDataIn;
                object[] temp2;
                int val = com.Progreso(temp, out temp2, out pStError);
                pDataOut = temp2;
                return val;
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        /// <summary>
        /// Like ProgramLogin, a lost connection or a timeout does not throw. It returns 0, puts the
        /// boxed int 0 in pDataOut and the message in pStError. The return value alone cannot tell
        /// this case from a status of 0 sent by the service; pDataOut being an int rather than an
        /// array marks it.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] temp = (object[])pDataIn;
                object[] temp2;
                int val = com.Procesar(temp, out temp2, out pStError);
                pDataOut = temp2;
                return val;
            }
            catch (FaultException EX)
            {
                throw new COMException(EX.Message);
            }
            catch (CommunicationException Ex)
            {
                pDataOut = 0;
                pStError = Ex.Message;

                return 0;
            }
            catch (TimeoutException Ex)
            {
                pDataOut = 0;
                pStError = Ex.Message;

                return 0;
            }
            catch (Exception EX)
            {
                throw new COMException(EX.GetType().FullName + "  " + EX.Message);
            }
        }

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted, because calling Close on it would throw. Channels replaced
        /// by Set_Appserver have already been aborted there.
        /// </summary>
        public void Dispose()
        {
            // Dispose leaves com set, so any member called afterwards works on a closed or aborted
            // channel unless Set_Appserver runs again.
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();

            }
        }

    }
}
