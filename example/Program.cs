/*
 * Logs in to the application server named by the first two arguments as the user in the third,
 * stores each later argument as a row of the Example provider, then prints every row read back and
 * the server date. Returns 1 after printing the error when login fails or a call raises a
 * COMException, else 0.
 */
using System;
using System.Runtime.InteropServices;
using KBpMzModBD;

// Does the COM client's part: Example.exe server port user [row ...]
class Program
{
    static int Main(string[] args)
    {
        KBpMzMod mod = new KBpMzMod();
        try
        {
            mod.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            if (mod.ProgramLogin(new object[] { args[2] }, out dataOut, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            Console.WriteLine("Login: " + string.Join(", ", (object[])dataOut));

            int errors, recsOut;
            object owner = null, parameters = DBNull.Value;
            for (int i = 3; i < args.Length; i++)
                mod.AS_ApplyUpdates("Example", args[i], 0, out errors, ref owner);
            // Count -1 asks for every row.
            object records = mod.AS_GetRecords("Example", -1, out recsOut, 0, "", ref parameters, ref owner);
            Console.WriteLine("Records (" + recsOut + "):\n" + records);
            Console.WriteLine("Server date: " + mod.BuscarFechaServidor());
            mod.Dispose();
            return 0;
        }
        catch (COMException ex)
        {
            Console.WriteLine(ex.Message);
            return 1;
        }
    }
}
