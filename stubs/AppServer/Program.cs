// Stand-in for the application server (a business server with its database behind it, which is
// not rebuilt here). It hosts IKNmAcArbWCF at the address ServiceWrapper builds, one service
// instance per session, answers from each call's input and the session's state, and prints one
// line per call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmAcArbBD.ServiceReference;

namespace AppServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Start("localhost", args[0]);
            Console.WriteLine("AppServer listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(string host, string port)
        {
            ServiceHost serviceHost = new ServiceHost(typeof(KNmAcArbWCF));
            serviceHost.AddServiceEndpoint(typeof(IKNmAcArbWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + host + ":" + port + "/" + typeof(IKNmAcArbWCF).Name);
            serviceHost.Open();
            return serviceHost;
        }
    }

    // Mono's dispatcher hands a fault's own message to the client only with exception details on.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmAcArbWCF : IKNmAcArbWCF
    {
        private string user;
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// Prints the call, and refuses it with a fault unless the session has logged in.
        /// </summary>
        private void Call(string operation, params object[] args)
        {
            Console.WriteLine(operation + " " + string.Join(" ", args.Select(Format)));
            if (user == null && operation != "ProgramLogin")
                throw new FaultException("La sesión no ha ingresado: llame primero a ProgramLogin");
        }

        private static string Format(object value)
        {
            if (value == null) return "null";
            if (value is string) return "\"" + value + "\"";
            if (value is byte[]) return "byte[" + ((byte[])value).Length + "]";
            if (value is object[]) return "[" + string.Join(",", ((object[])value).Select(Format)) + "]";
            return value.ToString();
        }

        private static object Held(Dictionary<string, object> store, string providerName)
        {
            object value;
            return store.TryGetValue(providerName, out value) ? value : null;
        }

        /// <summary>
        /// The arrays operations answer with their input in pDataOut and its count.
        /// </summary>
        private int Answer(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", (object)pDataIN);
            string name = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (name == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario no informado";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user, OperationContext.Current.SessionId };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            string error;
            return Answer(pDataIN, out pDataOUT, out error);
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", (object)pDataIN);
            return Answer(pDataIN, out pDataOUT, out pStError);
        }

        public int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("GenericMethod", (object)pDataIn);
            return Answer(pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("Progreso", (object)pDataIn);
            return Answer(pDataIn, out pDataOut, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("Procesar", (object)pDataIn);
            return Answer(pDataIn, out pDataOut, out pStError);
        }

        /// <summary>
        /// Keeps Delta as the provider's data; nothing is refused, so there is no error packet.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            data[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object records = Held(data, ProviderName);
            RecsOut = records == null ? 0 : 1;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data.Select(Format));
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", data.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            return Held(parameters, ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Held(data, ProviderName);
        }

        /// <summary>
        /// Keeps Params as the provider's parameters, which AS_GetParams answers with.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            parameters[ProviderName] = Params;
        }
    }
}
