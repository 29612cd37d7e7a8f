// Stand-in for the real application server, a host program with its own database and business
// rules that is not rebuilt here. It serves the client's own contract over net.tcp, one instance
// per session, and answers from what it receives: it runs no SQL and keeps no data.
namespace AppServer
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;

    using KFdRfaseBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        private string user;
        private string company;

        public static void Main(string[] args)
        {
            Open(args[0], args[1]);
            Console.WriteLine("serving net.tcp://{0}/{1}", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(string server, string service)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(), "net.tcp://" + server + "/" + service);
            host.Open();
            return host;
        }

        private static string Show(object value)
        {
            object[] items = value as object[];
            if (items != null)
                return "{" + string.Join(", ", items.Select(Show)) + "}";
            return value == null ? "null" : value is string ? "\"" + value + "\"" : Convert.ToString(value);
        }

        // Prints the call, refuses it on a session that has not logged in, and gives back the line
        // as the answer of the calls whose result is an object.
        private string Call(string operation, params object[] args)
        {
            string line = string.Format("{0} [{1}{2}] {3}", operation, user, company == null ? "" : "@" + company, string.Join(" ", args.Select(Show)));
            Console.WriteLine(line);
            if (user == null && operation != "ProgramLogin")
                throw new FaultException(operation + ": la sesión no ha ingresado (ProgramLogin)");
            return line;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Count;
            return Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Call("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Call("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Call("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            Call("ProgramLogin", name);
            string password = pDataIN != null && pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            pDataOUT = null;
            pStError = name == "" ? "Falta el usuario" : password == "" ? "Falta la contraseña" : "";
            if (pStError != "")
                return 1;
            user = name;
            pDataOUT = new object[] { user, DateTime.Now };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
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
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
            company = Show(pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", (object)pDataIN);
            pDataOUT = null;
            pStError = pDataIN.Length == 0 || Convert.ToString(pDataIN[0]) == "" ? "La sentencia SQL está vacía" : "";
            if (pStError != "")
                return 1;
            pDataOUT = pDataIN;
            return 0;
        }
    }
}
