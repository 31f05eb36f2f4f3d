/*
 * Drives KBpRSald from the command line (HOST:PORT, service name, user): it sets the server
 * address, logs in, and prints the server date. It then applies the UTF-8 packet "1;USER" to
 * provider Empleados and prints what AS_GetRecords returns for it.
 */
namespace Example
{
    using System;
    using System.Text;
    using KBpRSaldBD;

    /// <summary>
    /// Does the COM client's part: Example HOST:PORT SERVICE USER.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var server = new KBpRSald())
            {
                server.Set_Appserver(args[0], args[1]);

                object dataOut;
                string error;
                int result = server.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
                Console.WriteLine("Login: " + result + " " + ((object[])dataOut)[0] + " " + error);
                Console.WriteLine("Fecha del servidor: " + server.BuscarFechaServidor());

                int errors;
                object ownerData = null;
                // The KBpRSaldService in AppServer keeps this delta under its provider name, so
                // the AS_GetRecords call below returns these same bytes.
                server.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;" + args[2]), 0, out errors, ref ownerData);

                int records;
                object parameters = DBNull.Value;
                var packet = (byte[])server.AS_GetRecords("Empleados", -1, out records, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("Registros de Empleados: " + Encoding.UTF8.GetString(packet));
            }
        }
    }
}
