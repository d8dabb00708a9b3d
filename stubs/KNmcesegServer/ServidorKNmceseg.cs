// Stand-in del servidor de aplicaciones Kactus (un back end ERP que aqui no se tiene):
// hospeda INmcesegService en net.tcp://localhost:PUERTO/KNmcesegWCF y responde cada llamada
// con sus argumentos y el estado de su sesion (usuario, empresa, filas por proveedor), en memoria.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmcesegBD.ServiceReference;

namespace KNmcesegServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKNmceseg : INmcesegService
    {
        private string stUsuario;
        private string stEmpresa;
        private string stCodProg;
        private readonly Dictionary<string, List<byte[]>> dicFilas = new Dictionary<string, List<byte[]>>();

        public static ServiceHost Abrir(int pInPuerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKNmceseg));
            host.AddServiceEndpoint(typeof(INmcesegService), new NetTcpBinding(SecurityMode.Transport),
                                    "net.tcp://localhost:" + pInPuerto + "/KNmcesegWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("KNmcesegWCF escuchando en el puerto " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        #region AppServer
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            if (!dicFilas.ContainsKey(ProviderName))
            {
                dicFilas[ProviderName] = new List<byte[]>();
            }
            dicFilas[ProviderName].Add((byte[])Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,
                                    ref object[] Params, ref object OwnerData)
        {
            List<byte[]> filas;
            if (!dicFilas.TryGetValue(ProviderName, out filas))
            {
                filas = new List<byte[]>();
            }
            filas = filas.Take(Count < 0 ? filas.Count : Count).ToList();
            RecsOut = filas.Count;
            OwnerData = CommandText.Length + "|" + Params.Length + "|" + string.Join(",", Params);
            return filas.SelectMany(f => f).ToArray();
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return ProviderName + "|" + Data.Length + "|" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", dicFilas.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return ProviderName + "|" + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = ProviderName + "|" + CommandText + "|" + Params;
        }
        #endregion AppServer

        #region Programa
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty((string)pDataIN[0]))
            {
                pStError = "Usuario vacio: ingrese usuario y clave";
                return 1;
            }
            stUsuario = (string)pDataIN[0];
            pDataOUT = new object[] { stUsuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("Codigo de programa vacio");
            }
            stCodProg = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
                                              out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (object)(stCodProg + "\\" + p + " " + pStParams + " " + pStTipUsua + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            stEmpresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { stUsuario, stEmpresa, pDataIN[0] };
            pStError = string.IsNullOrEmpty((string)pDataIN[0]) ? "Sentencia SQL vacia" : "";
            return pStError == "" ? 0 : 1;
        }
        #endregion Programa
    }
}
