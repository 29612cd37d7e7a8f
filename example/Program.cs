/*
 * Logs one KFdRfase object in to an application server from the command line, then calls each AS_*
 * member through IAppServer and each of its own members through IKFdRfase, printing every result
 * or COM error. Arguments after the fourth are the items most calls send, either as an array or
 * joined by spaces. All calls share the one instance, its login session and ownerData, and the
 * instance is disposed before exit.
 */
namespace Example
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;

    using KFdRfaseBD;
    using Midas;

    /// <summary>
    /// A client program's part: Example.exe server service user password [items...]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Formats arrays recursively as braces with comma-separated elements, so { "10", new
        /// object[] { 1, 2 } } prints as {10, {1, 2}}; any other value goes through
        /// Convert.ToString, so null prints as nothing.
        /// </summary>
        private static string Show(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "{" + string.Join(", ", items.Select(Show)) + "}";
        }

        /// <summary>
        /// Catching COMException lets a refused or failed call print its message while the later
        /// calls still run; any other exception ends the program.
        /// </summary>
        private static void Run(string call, Func<object> action)
        {
            try
            {
                Console.WriteLine("{0}: {1}", call, Show(action()));
            }
            catch (COMException e)
            {
                Console.WriteLine("{0}: COMException {1}", call, e.Message);
            }
        }

        public static int Main(string[] args)
        {
            KFdRfase server = new KFdRfase();
            IKFdRfase kactus = server;
            IAppServer midas = server;
            // With arguments localhost:18523 KFdRfaseWCF ana secreto 10 20, items is {"10", "20"}
            // and text is "10 20"; args[0] to args[3] are indexed directly, so fewer than four
            // arguments throws.
            object[] items = args.Skip(4).ToArray<object>();
            string text = string.Join(" ", items);
            object ownerData = "", data, Params;
            int count;
            string error;

            kactus.Set_Appserver(args[0], args[1]);
            int login = kactus.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
            Console.WriteLine("ProgramLogin: {0} {1} {2}", login, error, Show(data));
            // A nonzero login code becomes the exit code, after the object is disposed.
            if (login != 0)
            {
                server.Dispose();
                return login;
            }
            Run("AS_GetProviderNames", () => midas.AS_GetProviderNames());
            Run("AS_GetParams", () => midas.AS_GetParams("Provider", ref ownerData));
            Run("AS_GetRecords", () =>
            {
                Params = items;
                object result = midas.AS_GetRecords("Provider", items.Length, out count, 0, "SELECT", ref Params, ref ownerData);
                return result + " RecsOut " + count;
            });
            Run("AS_DataRequest", () => midas.AS_DataRequest("Provider", items));
            Run("AS_RowRequest", () => midas.AS_RowRequest("Provider", text, 1, ref ownerData));
            Run("AS_ApplyUpdates", () =>
            {
                object result = midas.AS_ApplyUpdates("Provider", text, 0, out count, ref ownerData);
                // Show turns DBNull into an empty string, so DBNull is replaced by a word to tell
                // it apart from an empty result.
                return Show(result is DBNull ? "DBNull" : result) + " ErrorCount " + count;
            });
            Run("AS_Execute", () =>
            {
                Params = text;
                midas.AS_Execute("Provider", "EXECUTE", ref Params, ref ownerData);
                return "done";
            });
            Run("Generic", () => kactus.Generic(items, out data) + " " + Show(data));
            Run("BuscarFechaServidor", () => kactus.BuscarFechaServidor());
            Run("ActualizarSalidas", () =>
            {
                kactus.ActualizarSalidas("PROG01");
                return "done";
            });
            Run("BuscarPathProgramaArreglo", () =>
            {
                kactus.BuscarPathProgramaArreglo(items, "", "U", args[2], out data);
                return data;
            });
            Run("GenerarRMT", () => kactus.GenerarRMT(items));
            Run("AsignaEmpresa", () =>
            {
                kactus.AsignaEmpresa(items);
                return "done";
            });
            Run("EjecutarSQL", () => kactus.EjecutarSQL(items, out data, out error) + " " + error + Show(data));
            server.Dispose();
            return 0;
        }
    }
}
