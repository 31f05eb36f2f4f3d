// Stand-in for the application server (not rebuilt): a per-session implementation of IKBpRSaldWCF that
// prints one line for each call it receives and answers from what it received.
namespace AppServer
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.ServiceModel;
    using KBpRSaldBD.ServiceReference;

    // Mono sends a plain FaultException's text only when exception details are included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KBpRSaldService : IKBpRSaldWCF
    {
        /// <summary>
        /// The deltas applied, under their provider's name; held across sessions so that a
        /// reconnected client finds them.
        /// </summary>
        static readonly ConcurrentDictionary<string, object> providers = new ConcurrentDictionary<string, object>();

        static void Print(string operation, params object[] received)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", received.Select(Show)) + ")");
        }

        static string Show(object value)
        {
            if (value is object[] items) return "[" + string.Join(", ", items.Select(Show)) + "]";
            if (value is byte[] bytes) return "bytes " + BitConverter.ToString(bytes);
            if (value is string text) return "\"" + text + "\"";
            return value == null ? "null" : value.ToString();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Print("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            providers[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Print("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object delta;
            if (!providers.TryGetValue(ProviderName, out delta)) throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
            RecsOut = 1;
            return delta;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Print("AS_DataRequest", ProviderName, Data);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Print("AS_GetProviderNames");
            return string.Join(",", providers.Keys.OrderBy(name => name));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Print("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Print("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Print("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("ProgramLogin", (object)pDataIN);
            string user = pDataIN == null || pDataIN.Length == 0 ? null : pDataIN[0] as string;
            pDataOUT = new object[] { user };
            pStError = string.IsNullOrEmpty(user) ? "Falta el nombre de usuario" : "";
            return string.IsNullOrEmpty(user) ? 1 : 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Print("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Print("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Print("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Print("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Print("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Print("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
