// The backend stand-in's command line: Backend.exe <data-file> [port]; port 23200 by default.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Garnovex.Alarms.Backend
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Backend.exe <data-file> [port]");
                return 2;
            }

            var port = args.Length > 1 ? int.Parse(args[1]) : 23200;
            new BackendServer(JObject.Parse(File.ReadAllText(args[0]))).Start("localhost", port);
            Console.WriteLine("Backend stand-in listening on localhost:{0}", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
