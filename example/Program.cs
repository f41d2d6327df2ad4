/*
 * Acts as a COM client of KNmAcArb: it points the object at the server given by the command line,
 * logs in as the given user and, only when login answers 0, calls Generic, AS_ApplyUpdates and
 * AS_GetRecords on the same object, prints each answer and then disposes it. AS_GetRecords reads
 * the "Clientes" packet that AS_ApplyUpdates stored just before in the same session.
 */
using System;
using KNmAcArbBD;

namespace Example
{
    /// <summary>
    /// Does a COM client's part: creates KNmAcArb, as the COM runtime would for its ProgId, and
    /// calls it. Usage: Example.exe HOST PORT USER
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            KNmAcArb server = new KNmAcArb();
            server.Set_Appserver(args[0], args[1]);

            object loginOut;
            string error;
            // Fewer than three arguments throw IndexOutOfRangeException before or at this call.
            int result = server.ProgramLogin(new object[] { args[2] }, out loginOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);

            if (result == 0)
            {
                object dataOut;
                int count = server.Generic(new object[] { args[2], 1 }, out dataOut);
                Console.WriteLine("Generic: " + count + " [" + string.Join(",", (object[])dataOut) + "]");

                int errorCount;
                object ownerData = "";
                object applied = server.AS_ApplyUpdates("Clientes", new byte[] { 1, 2, 3 }, -1, out errorCount, ref ownerData);
                // With no error packet the caller gets DBNull, so it is printed by name.
                Console.WriteLine("AS_ApplyUpdates: " + (applied is DBNull ? "DBNull" : applied) + ", errors " + errorCount);

                int recsOut;
                object parameters = DBNull.Value;
                object packet = server.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + recsOut + " record(s), [" + string.Join(",", (byte[])packet) + "]");
            }
            server.Dispose();
        }
    }
}
