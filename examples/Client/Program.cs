// Does the desktop client's part, which creates KNmConchBD.KNmConch over COM:
// Client.exe <server> <service> <user> <password>
using System;
using KNmConchBD;

class Program
{
    static void Main(string[] args)
    {
        KNmConch conch = new KNmConch();
        conch.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        int result = conch.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        object[] values = dataOut as object[];
        Console.WriteLine(result + " " + error + " " + (values == null ? "" : string.Join(" ", values)));
        if (result == 0)
        {
            Console.WriteLine(conch.BuscarFechaServidor());
        }
        conch.Dispose();
    }
}
