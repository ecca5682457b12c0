/*
 * Connects to the server named by the command-line arguments and logs in. It then writes two rows
 * to the provider "Clientes", reads every row back, runs one SQL query and asks for the server's
 * date, printing each result. The out and ref objects declared up front are reused across these
 * calls.
 */
using System;
using System.Linq;
using AppServerClient;

// Does the COM caller's part: creates AppServerProxy, logs in, stores and reads rows, runs SQL.
// Run: mono Example.exe HOST PORT USER PASSWORD
class Program
{
    /// <summary>
    /// Renders a result for the console, recursing into nested object[] so that {1, {"Ana"}} prints
    /// as "[1, [Ana]]"; any other value goes through Convert.ToString, which turns null into "".
    /// </summary>
    static string Show(object value)
    {
        object[] array = value as object[];
        return array == null ? Convert.ToString(value) : "[" + string.Join(", ", array.Select(Show)) + "]";
    }

    static void Main(string[] args)
    {
        using (AppServerProxy proxy = new AppServerProxy())
        {
            // args[0] is the host and args[1] the port; with fewer than four arguments the
            // indexing throws IndexOutOfRangeException.
            proxy.Set_Appserver(args[0], args[1]);
            object dataOut, ownerData = null, parameters = DBNull.Value;
            string error;
            int code = proxy.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + code + " " + Show(dataOut) + " " + error);

            int errorCount, recsOut;
            proxy.AS_ApplyUpdates("Clientes", new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } }, 0, out errorCount, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errors");
            object records = proxy.AS_GetRecords("Clientes", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + recsOut + " " + Show(records));

            code = proxy.EjecutarSQL(new object[] { "SELECT NOMBRE FROM CLIENTES WHERE ID = :ID", 1 }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + code + " " + Show(dataOut) + " " + error);
            Console.WriteLine("BuscarFechaServidor: " + proxy.BuscarFechaServidor());
        }
    }
}
