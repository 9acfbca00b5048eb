// Stand-in for the application server, which can't be had here: it hosts the IKBpMzModWCF service
// and answers from what it is sent. Rows of providers, program exits and the statements run are
// kept in memory for the whole server; the user and the company are kept for each session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBpMzModBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KBpMzModWCF : IKBpMzModWCF
    {
        static readonly Dictionary<string, List<string>> Rows = new Dictionary<string, List<string>>();
        public static readonly List<string> Exits = new List<string>();
        public static readonly List<string> Statements = new List<string>();
        // Set by a test: the next statement runs, then its connection drops before the reply.
        public static bool DropAfterStatement;

        string user;
        string company;

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KBpMzModWCF));
            host.AddServiceEndpoint(typeof(IKBpMzModWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KBpMzModWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("Listening at net.tcp://localhost:" + args[0] + "/KBpMzModWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        void CheckLogin()
        {
            if (user == null)
                throw new FaultException("The session has not logged in");
        }

        List<string> Provider(string name)
        {
            CheckLogin();
            List<string> rows;
            if (!Rows.TryGetValue(name, out rows))
                Rows[name] = rows = new List<string>();
            return rows;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = null;
            string login = pDataIN == null || pDataIN.Length == 0 ? null : Convert.ToString(pDataIN[0]);
            if (string.IsNullOrEmpty(login))
            {
                pStError = "No user given";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (Rows)
                Provider(ProviderName).Add(Convert.ToString(Delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (Rows)
            {
                List<string> rows = Provider(ProviderName);
                List<string> taken = Count == -1 ? rows : rows.Take(Count).ToList();
                RecsOut = taken.Count;
                return string.Join("\n", taken);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            CheckLogin();
            lock (Rows)
                return string.Join(",", Rows.Where(p => p.Value.Count > 0).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (Rows)
                return Provider(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (Rows)
                Provider(ProviderName).Add(CommandText);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
            lock (Exits)
                Exits.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma.Select(p => (object)(pStCodUsua + "/" + p)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            pDataOUT = null;
            pStError = null;
            string statement = Convert.ToString(pDataIN[0]);
            if (statement == "")
            {
                pStError = "No statement given";
                return 1;
            }
            lock (Statements)
                Statements.Add(statement);
            if (DropAfterStatement)
            {
                DropAfterStatement = false;
                OperationContext.Current.Channel.Abort();
            }
            pDataOUT = new object[] { statement, company };
            return 0;
        }
    }
}
