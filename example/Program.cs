// The desktop client's part: creates KNmPsdac, points it at the application server, logs in and,
// when the login is accepted, asks the server's date.
// Usage: Example.exe host port user password
using System;
using KNmPsdacBD;

class Program
{
    static void Main(string[] args)
    {
        var client = new KNmPsdac();
        client.Set_Appserver(args[0], args[1]);
        object output;
        string error;
        int result = client.ProgramLogin(new object[] { args[2], args[3] }, out output, out error);
        Console.WriteLine("ProgramLogin: " + result);
        Console.WriteLine("Output: " + (output is object[] ? string.Join(",", (object[])output) : output));
        Console.WriteLine("Error: " + error);
        if (result == 0)
            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
        client.Dispose();
    }
}
