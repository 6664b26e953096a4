// Stand-in for the Kactus application server: answers each call from what the clients sent, kept in memory.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KactusGateway.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KactusService : IGatewayWcfService
    {
        private static readonly Dictionary<string, List<object>> tables = new Dictionary<string, List<object>>();
        private static readonly Dictionary<string, object> providerParams = new Dictionary<string, object>();
        private static readonly Dictionary<int, int> processes = new Dictionary<int, int>();

        private string user;
        private object company;

        private void CheckLogin()
        {
            if (this.user == null)
            {
                throw new FaultException("La sesion no ha iniciado: llame primero a ProgramLogin");
            }
        }

        private List<object> Table(string ProviderName)
        {
            List<object> rows;
            if (!tables.TryGetValue(ProviderName, out rows))
            {
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            }
            return rows;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = Convert.ToString(pDataIN[0]);
            if (login == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario vacio: ingrese un usuario";
                return 1;
            }
            this.user = login;
            pDataOUT = new object[] { login };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.CheckLogin();
            lock (tables)
            {
                if (!tables.ContainsKey(ProviderName))
                {
                    tables[ProviderName] = new List<object>();
                }
                tables[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.CheckLogin();
            lock (tables)
            {
                List<object> rows = this.Table(ProviderName);
                RecsOut = Count == -1 ? rows.Count : Math.Min(Count, rows.Count);
                return rows.GetRange(0, RecsOut).ToArray();
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.CheckLogin();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            this.CheckLogin();
            lock (tables)
            {
                return string.Join(",", tables.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.CheckLogin();
            lock (tables)
            {
                object value;
                providerParams.TryGetValue(ProviderName, out value);
                return value;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.CheckLogin();
            lock (tables)
            {
                return this.Table(ProviderName)[Convert.ToInt32(Row) - 1];
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.CheckLogin();
            lock (tables)
            {
                providerParams[ProviderName] = Params;
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            this.CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.CheckLogin();
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pArrPrograma[i] + "/" + pStParams;
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.CheckLogin();
            this.company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.CheckLogin();
            string sql = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            pStError = "";
            if (sql == "")
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { sql, this.company };
            return 0;
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.CheckLogin();
            lock (processes)
            {
                int id = processes.Count + 1;
                processes[id] = 0;
                pDataOut = new object[] { id };
            }
            pStError = "";
            return 0;
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.CheckLogin();
            int id = Convert.ToInt32(pDataIn[0]);
            pDataOut = new object[0];
            pStError = "";
            lock (processes)
            {
                if (!processes.ContainsKey(id))
                {
                    pStError = "Proceso desconocido: " + id;
                    return 1;
                }
                processes[id] = Math.Min(processes[id] + 25, 100);
                pDataOut = new object[] { id, processes[id] };
            }
            return 0;
        }
    }
}
