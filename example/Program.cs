// Does a COM client's part: creates KNmPectr and calls it through IKNmPectr and Midas.IAppServer.
// Arguments: host:port, path and user (default localhost:8523, KNmPectrWCF and demo).
using System;
using KNmPectrBD;

namespace Example
{
    /// <summary>
    /// Each run logs in through the first interface and then touches every remaining member of both
    /// interfaces once, printing each answer or "done" for calls that return nothing.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Renders an object[] as {a, b}, calling itself for each item so nested arrays nest the
        /// same way; any other value goes through Convert.ToString, which turns null into an empty
        /// string.
        /// </summary>
        static string Text(object value)
        {
            object[] items = value as object[];
            return items != null ? "{" + string.Join(", ", Array.ConvertAll(items, Text)) + "}" : Convert.ToString(value);
        }

        static void Main(string[] args)
        {
            // One object serves both interfaces, so the login made through client also covers the
            // later calls made through appServer.
            KNmPectr component = new KNmPectr();
            IKNmPectr client = component;
            Midas.IAppServer appServer = component;
            // The server address and path are set before any call, just as the tests'
            // Server.Connect does before its first call.
            client.Set_Appserver(args.Length > 0 ? args[0] : "localhost:8523", args.Length > 1 ? args[1] : "KNmPectrWCF");

            object dataOut, ownerData = null;
            string error;
            int result = client.ProgramLogin(new object[] { args.Length > 2 ? args[2] : "demo", "secret" }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + Text(dataOut) + " " + error);
            if (result != 0 || error != "")
                return;

            client.AsignaEmpresa(new object[] { "01" });
            Console.WriteLine("AsignaEmpresa: done");
            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            result = client.Generic(new object[] { "ping", 1 }, out dataOut);
            Console.WriteLine("Generic: " + result + " " + Text(dataOut));
            client.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "mode=1", "A", "demo", out dataOut);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Text(dataOut));
            Console.WriteLine("GenerarRMT: " + client.GenerarRMT(new object[] { "RMT1", "RMT2" }));
            result = client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + result + " " + Text(dataOut) + " " + error);

            int errorCount, recsOut;
            object updates = appServer.AS_ApplyUpdates("employees", new object[] { "Ana", "Luis" }, 0, out errorCount, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + Text(updates) + " errors " + errorCount);
            // Passed by ref to AS_GetRecords and again to AS_Execute, so AS_Execute sends whatever
            // AS_GetRecords left in it rather than {"year", 2026}.
            object parameters = new object[] { "year", 2026 };
            object records = appServer.AS_GetRecords("employees", -1, out recsOut, 0, "SELECT *", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + Text(records) + " count " + recsOut);
            Console.WriteLine("AS_GetParams: " + Text(appServer.AS_GetParams("employees", ref ownerData)));
            Console.WriteLine("AS_GetProviderNames: " + Text(appServer.AS_GetProviderNames()));
            Console.WriteLine("AS_DataRequest: " + Text(appServer.AS_DataRequest("employees", new object[] { "request", 1 })));
            Console.WriteLine("AS_RowRequest: " + Text(appServer.AS_RowRequest("employees", new object[] { "Ana" }, 0, ref ownerData)));
            appServer.AS_Execute("employees", "UPDATE", ref parameters, ref ownerData);
            Console.WriteLine("AS_Execute: done");
            client.ActualizarSalidas("NM001");
            Console.WriteLine("ActualizarSalidas: done");
            // After Dispose the component's connection is closed; the tests expect later calls to
            // fail with a COMException.
            component.Dispose();
            Console.WriteLine("Dispose: done");
        }
    }
}
