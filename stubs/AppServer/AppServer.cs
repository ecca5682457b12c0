// Stand-in for the application server that AppServerProxy talks to. The real server can't be had
// here: this one hosts the project's own IAppServerWcfContract on net.tcp at 127.0.0.1, one
// instance per session, and answers each call from its input and the session's state. Providers
// keep their rows and params in memory for the life of the process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using AppServerClient.ServiceReference;
using KactusDiscovery;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerStub : IAppServerWcfContract
    {
        static readonly ConcurrentDictionary<string, List<object>> rows = new ConcurrentDictionary<string, List<object>>();
        static readonly ConcurrentDictionary<string, object> parameters = new ConcurrentDictionary<string, object>();

        string user = "", company = "";

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerStub));
            var endpoint = host.AddServiceEndpoint(typeof(IAppServerWcfContract), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/");
            KnownTypesBehavior.Apply(endpoint.Contract);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("Listening on net.tcp://127.0.0.1:" + args[0] + "/ (Ctrl+C stops)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        static string Show(object value)
        {
            object[] array = value as object[];
            return array == null ? Convert.ToString(value) : "[" + string.Join(", ", array.Select(Show)) + "]";
        }

        void Log(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        static List<object> Provider(string name)
        {
            List<object> stored;
            if (name == null || !rows.TryGetValue(name, out stored))
                throw new FaultException("Unknown provider: " + name);
            return stored;
        }

        int Answer(string operation, object[] data, out object[] dataOut, out string error)
        {
            dataOut = new object[] { operation, user, company, data };
            error = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            object[] delta = Delta as object[];
            if (string.IsNullOrEmpty(ProviderName) || delta == null)
                throw new FaultException("AS_ApplyUpdates needs a provider name and an array of rows");
            List<object> stored = rows.GetOrAdd(ProviderName, name => new List<object>());
            lock (stored) stored.AddRange(delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<object> stored = Provider(ProviderName);
            parameters[ProviderName] = Params;
            object[] records;
            lock (stored) records = (Count == -1 ? stored : stored.Take(Count)).ToArray();
            RecsOut = records.Length;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            Provider(ProviderName);
            return new object[] { ProviderName, Data };
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return string.Join(",", rows.Keys.OrderBy(name => name));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            Provider(ProviderName);
            object stored;
            return parameters.TryGetValue(ProviderName, out stored) ? stored : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Provider(ProviderName);
            return new object[] { ProviderName, RequestType, Row };
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Provider(ProviderName);
            parameters[ProviderName] = Params;
            OwnerData = ProviderName + ": " + CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            string login = pDataIN != null && pDataIN.Length > 1 ? Convert.ToString(pDataIN[0]) : "";
            if (login == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pDataOUT = new object[0];
                pStError = "User and password are required";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { "user", user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            string error;
            Answer("Generic", pDataIN, out pDataOUT, out error);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(company + "/" + pStTipUsua + "/" + pStCodUsua + "/" + program + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
                throw new FaultException("EjecutarSQL needs an SQL text");
            return Answer("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("Procesar", (object)pDataIn);
            return Answer("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("Progreso", (object)pDataIn);
            return Answer("Progreso", pDataIn, out pDataOut, out pStError);
        }

        public int Simulacion(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("Simulacion", (object)pDataIn);
            return Answer("Simulacion", pDataIn, out pDataOut, out pStError);
        }
    }
}
