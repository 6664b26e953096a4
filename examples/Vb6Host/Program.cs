// Plays the VB6 program's part: loads AppServerComAdapter ("KNmItuyaBD.KNmItuya") and calls each job once.
using System;
using KactusGateway;
using KactusGateway.Midas;

namespace Vb6Host
{
    public class Program
    {
        /// <summary>
        /// Prints object arrays recursively in braces and anything else through Convert.ToString,
        /// so {1, {2, "ana"}} prints as "{1, {2, ana}}" and a null prints as an empty string.
        /// </summary>
        private static string Show(object value)
        {
            object[] array = value as object[];
            return array == null ? Convert.ToString(value) : "{" + string.Join(", ", Array.ConvertAll(array, Show)) + "}";
        }

        public static void Main(string[] args)
        {
            // The arguments are host and port for Set_Appserver, then user and password; fewer
            // than four arguments throw IndexOutOfRangeException here or below.
            string user = args[2];
            AppServerComAdapter adapter = new AppServerComAdapter();
            // Both interface views point at the same adapter, so the IAppServer calls below run in
            // the session that ProgramLogin opens through the other view.
            IAppServerComAdapter server = adapter;
            IAppServer midas = adapter;
            object dataOut;
            string error;

            server.Set_Appserver(args[0], args[1]);
            // A result of 1 means the login was refused and its text is in error; the program
            // stops there because, as the tests show, later calls without a session throw
            // COMException.
            if (server.ProgramLogin(new object[] { user, args[3] }, out dataOut, out error) == 1)
            {
                Console.WriteLine("ProgramLogin: " + error);
                return;
            }
            Console.WriteLine("ProgramLogin: " + Show(dataOut));
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            server.AsignaEmpresa(new object[] { "Empresa de " + user });

            int errorCount, recsOut;
            object ownerData = null, parameters = new object[] { user };
            // The delta is an array of rows, each row itself an array; the tests show the adapter
            // answers DBNull.Value here, which is why the next line checks for it.
            object applied = midas.AS_ApplyUpdates("Usuarios", new object[] { new object[] { 1, user }, new object[] { 2, args[3] } }, 0, out errorCount, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + (applied is DBNull ? "DBNull" : Show(applied)) + ", " + errorCount + " errors");
            // A count of -1 asks for every row of the provider, and recsOut gets the number of
            // rows that came back.
            Console.WriteLine("AS_GetRecords: " + Show(midas.AS_GetRecords("Usuarios", -1, out recsOut, 0, "", ref parameters, ref ownerData)) + ", " + recsOut + " rows");
            Console.WriteLine("AS_RowRequest: " + Show(midas.AS_RowRequest("Usuarios", 2, 0, ref ownerData)));
            Console.WriteLine("AS_GetProviderNames: " + midas.AS_GetProviderNames());
            // parameters is passed by ref to AS_GetRecords, so it is set again here before
            // AS_Execute rather than sent in whatever form that call left it.
            parameters = new object[] { user };
            midas.AS_Execute("Usuarios", "UPDATE", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetParams: " + Show(midas.AS_GetParams("Usuarios", ref ownerData)));
            // As the tests show, DBNull.Value comes back as a one-element array holding an empty
            // string, which Show prints as "{}".
            Console.WriteLine("AS_DataRequest: " + Show(midas.AS_DataRequest("Usuarios", DBNull.Value)));

            server.Generic(new object[] { user, args[0] }, out dataOut);
            Console.WriteLine("Generic: " + Show(dataOut));
            server.EjecutarSQL(new object[] { "SELECT * FROM USUARIOS WHERE CODIGO = '" + user + "'" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + Show(dataOut) + error);
            Console.WriteLine("GenerarRMT: " + server.GenerarRMT(new object[] { user, args[1] }));
            server.BuscarPathProgramaArreglo(new object[] { "NMNOMINA", "NMLIQUID" }, user, "U", user, out dataOut);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Show(dataOut));
            server.ActualizarSalidas("NMNOMINA");

            object[] progress = new object[] { 0, 0 };
            server.procesar(new object[] { user }, out dataOut, out error);
            Console.WriteLine("procesar: " + Show(dataOut));
            // progress starts at {0, 0} so the loop runs at least once; each progreso answer is
            // {process id, percent} and the loop stops once element 1 reaches 100.
            while (Convert.ToInt32(progress[1]) < 100)
            {
                // dataOut from procesar holds the process id and is passed unchanged to each
                // progreso call.
                server.progreso(dataOut, out object answer, out error);
                progress = (object[])answer;
                Console.WriteLine("progreso: " + Show(progress) + error);
            }
            adapter.Dispose();
        }
    }
}
