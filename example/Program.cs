/*
 * Connects a KGnPlaud client to the application server at the host and port in the first two
 * arguments, logs in with the third, then prints the server's date and the result of one SQL text.
 * The client is disposed on both exit paths.
 */
using System;
using KGnPlaudBD;

namespace Example
{
    /// <summary>
    /// Does the COM client's part: creates KGnPlaud, logs in, asks the server's date and runs one SQL text.
    /// Arguments: host, port, user, SQL text.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var kgnPlaud = new KGnPlaud();
            kgnPlaud.Set_Appserver(args[0], args[1]);

            object p_data_out;
            string p_txtError;
            // Only a return of 1 ends the run here, with exit code 1. Any other value goes on to
            // the date and SQL calls.
            int iReturn = kgnPlaud.ProgramLogin(new object[] { args[2] }, out p_data_out, out p_txtError);
            Console.WriteLine("ProgramLogin: " + iReturn + " " + Texto(p_data_out) + " " + p_txtError);
            if (iReturn == 1)
            {
                kgnPlaud.Dispose();
                return 1;
            }

            Console.WriteLine("BuscarFechaServidor: " + kgnPlaud.BuscarFechaServidor());

            object pDataOUT;
            string pStError;
            iReturn = kgnPlaud.EjecutarSQL(new object[] { args[3] }, out pDataOUT, out pStError);
            Console.WriteLine("EjecutarSQL: " + iReturn + " " + Texto(pDataOUT) + " " + pStError);

            kgnPlaud.Dispose();
            return 0;
        }

        private static string Texto(object pDato)
        {
            object[] p_arr = pDato as object[];
            // An array prints as its items in brackets, e.g. [ana]. Anything else goes through
            // Convert.ToString, so null prints as an empty string.
            return p_arr != null ? "[" + string.Join(", ", p_arr) + "]" : Convert.ToString(pDato);
        }
    }
}
