// Stand-in for the application server, a whole server program that is not rebuilt here. It hosts
// IAppServerService over net.tcp so that KNmPsdac, the example and the tests have a server to talk
// to, and answers each call by echoing what it was given with the session's user and company.
using System;
using System.ServiceModel;
using KNmPsdacBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        string user;
        string company = "";

        /// <summary>Opens the stand-in on localhost at the given port, at the address ServiceWrapper builds.</summary>
        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + typeof(IAppServerService).Name);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Open(int.Parse(args[0]));
            Console.WriteLine("AppServer stand-in listening on port " + args[0] + ". Press Enter to stop.");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>The answer of every call but login: its name and arguments, the user and the company.</summary>
        string Answer(string operation, params object[] values)
        {
            if (user == null)
                throw new FaultException(operation + ": la sesion no ha iniciado");
            return operation + "(" + string.Join(",", values) + ") " + user + "@" + company;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            user = null;
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            user = (string)pDataIN[0];
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = Answer("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Answer("AS_GetRecords", ProviderName, Count, Options, CommandText, string.Join("|", Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Answer("AS_DataRequest", ProviderName, Data.Length, string.Join("|", Data));
        }

        public object AS_GetProviderNames()
        {
            return Answer("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Answer("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Answer("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Answer("AS_Execute", ProviderName, CommandText, Params);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Answer("Generic", string.Join("|", pDataIN)) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Answer("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine(Answer("ActualizarSalidas", pStCodProg));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Answer("BuscarPathProgramaArreglo", string.Join("|", pArrPrograma), pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Answer("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Answer("AsignaEmpresa");
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Answer("EjecutarSQL", string.Join("|", pDataIN)) };
            pStError = "";
            return 0;
        }
    }
}
