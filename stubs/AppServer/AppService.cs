// Stand-in for the application server's service: every answer is computed from what it is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmPectrBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppService : IKNmPectrWCF
    {
        /// <summary>
        /// One line for each call served: the operation and its main input.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        class Provider
        {
            public readonly List<object> Records = new List<object>();
            public object Params;
        }

        /// <summary>
        /// Providers by name, shared by every session for as long as the server runs.
        /// </summary>
        static readonly Dictionary<string, Provider> providers = new Dictionary<string, Provider>();

        string user;
        string company;

        static void Log(string operation, object input)
        {
            string line = operation + " " + Text(input);
            lock (Calls)
                Calls.Add(line);
            Console.WriteLine(line);
        }

        static string Text(object value)
        {
            object[] items = value as object[];
            if (items != null)
                return "{" + string.Join(", ", items.Select(Text)) + "}";
            return value == null ? "null" : value.ToString();
        }

        static string First(object[] data)
        {
            return data != null && data.Length > 0 ? Convert.ToString(data[0]) : "";
        }

        /// <summary>
        /// Logs the call and refuses it while the session has not logged in.
        /// </summary>
        void Serve(string operation, object input)
        {
            Log(operation, input);
            if (user == null)
                throw new FaultException(operation + ": a login is needed first");
        }

        static Provider Find(string name)
        {
            Provider provider;
            if (!providers.TryGetValue(name, out provider))
                providers[name] = provider = new Provider();
            return provider;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = First(pDataIN);
            Log("ProgramLogin", name);
            pDataOUT = null;
            if (name == "")
            {
                pStError = "A user is needed to log in";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Serve("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Serve("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Serve("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Serve("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Select(program => (object)("programs/" + program + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Serve("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Serve("AsignaEmpresa", pDataIN);
            company = First(pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Serve("EjecutarSQL", pDataIN);
            string statement = First(pDataIN);
            pDataOUT = null;
            if (statement == "")
            {
                pStError = "No SQL statement was given";
                return 1;
            }
            pDataOUT = new object[] { statement };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Serve("AS_ApplyUpdates", new object[] { ProviderName, Delta });
            lock (providers)
                Find(ProviderName).Records.AddRange(Delta as object[] ?? new[] { Delta });
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Serve("AS_GetRecords", new object[] { ProviderName, CommandText });
            lock (providers)
            {
                Provider provider = Find(ProviderName);
                provider.Params = Params;
                object[] records = (Count < 0 ? provider.Records : provider.Records.Take(Count)).ToArray();
                RecsOut = records.Length;
                return records;
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Serve("AS_GetParams", ProviderName);
            Provider provider;
            lock (providers)
                return providers.TryGetValue(ProviderName, out provider) && provider.Params != null ? provider.Params : new object[0];
        }

        public object AS_GetProviderNames()
        {
            Serve("AS_GetProviderNames", "");
            lock (providers)
                return string.Join(",", providers.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Serve("AS_DataRequest", new object[] { ProviderName, Data });
            return Data;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Serve("AS_RowRequest", new object[] { ProviderName, Row });
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Serve("AS_Execute", new object[] { ProviderName, CommandText });
            lock (providers)
                Find(ProviderName).Params = Params;
        }
    }
}
